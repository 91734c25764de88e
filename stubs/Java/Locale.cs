// Stand-in for java.util.Locale: the device's default locale (en_US unless the host sets another).
namespace Java.Util
{
    [JavaClass("java.util.Locale")]
    public class Locale
    {
        public static Locale Default = new Locale("en", "US");

        private readonly string _language;
        private readonly string _country;

        public Locale(string language, string country)
        {
            _language = language;
            _country = country;
        }

        public static Locale getDefault()
        {
            return Default;
        }

        public string getCountry()
        {
            return _country;
        }

        /// <summary>
        /// An empty country still leaves a trailing underscore here; Java's Locale omits it.
        /// </summary>
        public override string ToString()
        {
            return _language + "_" + _country;
        }
    }
}
