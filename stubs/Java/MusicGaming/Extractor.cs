// Stand-in for the extractor of the device audio engine (com.brarotia.sdk.audioengine.musicgaming.Extractor,
// ExtractorRequest, ExtractorJob): packaged resource files are copied to the engine's folder under
// persistentDataPath (mgae/<sampler|synth>/<resource path>), disk files must exist; a job is done a frame later.
using System.IO;
using System.Linq;
using UnityEngine;

namespace Java.MusicGaming
{
    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.Extractor")]
    public class Extractor
    {
        internal static string CacheFile(string kind, string resourcePath)
        {
            return Path.Combine(Application.persistentDataPath, "mgae", kind, resourcePath);
        }

        public ExtractorRequest createRequestForSamplerFiles(string[] resourcePaths, string[] diskPaths)
        {
            return new ExtractorRequest("sampler", resourcePaths, diskPaths);
        }

        public ExtractorRequest createRequestForSamplingSynthFiles(string[] resourcePaths, string[] diskPaths)
        {
            return new ExtractorRequest("synth", resourcePaths, diskPaths);
        }

        public ExtractorJob extract(ExtractorRequest request)
        {
            return new ExtractorJob(request);
        }

        // Deletes the extracted files of that kind that the request does not name.
        public void removeUnusedFiles(ExtractorRequest request)
        {
            var folder = CacheFile(request.Kind, "");
            if (!Directory.Exists(folder)) return;
            var used = request.ResourcePaths.Select(p => Path.GetFullPath(CacheFile(request.Kind, p))).ToHashSet();
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                if (!used.Contains(Path.GetFullPath(file))) File.Delete(file);
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.ExtractorRequest")]
    public class ExtractorRequest
    {
        public readonly string Kind;
        public readonly string[] ResourcePaths;
        public readonly string[] DiskPaths;

        public ExtractorRequest(string kind, string[] resourcePaths, string[] diskPaths)
        {
            Kind = kind;
            ResourcePaths = resourcePaths;
            DiskPaths = diskPaths;
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.ExtractorJob")]
    public class ExtractorJob
    {
        public const int InProgress = 0;
        public const int Error = 1;
        public const int Success = 2;

        private readonly ExtractorRequest _request;
        private readonly int _startFrame;
        private int _status = InProgress;

        public ExtractorJob(ExtractorRequest request)
        {
            _request = request;
            _startFrame = Time.frameCount;
        }

        public int getStatus()
        {
            if (_status == InProgress && Time.frameCount > _startFrame) _status = Run();
            return _status;
        }

        private int Run()
        {
            foreach (var path in _request.ResourcePaths)
            {
                var source = AudioFiles.FindResource(path);
                if (source == null) return Error;
                var target = Extractor.CacheFile(_request.Kind, path);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(source, target, true);
            }

            return _request.DiskPaths.All(File.Exists) ? Success : Error;
        }
    }
}
