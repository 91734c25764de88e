/*
 * Builds the quality manager for a runtime type on top of a file repository; each call creates a
 * new repository and manager, so the stored quality is read and applied again.
 */
using DrumsScripts.Common;
using DrumsScripts.Devices;

namespace DrumsScripts.Quality
{
    public class QualityModule
    {
        private readonly RuntimeType _runtimeType;

        public QualityModule(RuntimeType runtimeType)
        {
            Precondition.CheckNotNull(runtimeType);
            _runtimeType = runtimeType;
        }

        public QualityManager ProvideQualityManager()
        {
            QualityRepository qualityRepository = new QualityRepositoryFileImpl();
            return new QualityManagerImpl(_runtimeType, qualityRepository);
        }
    }
}
