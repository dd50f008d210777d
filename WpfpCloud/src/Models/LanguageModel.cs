namespace WpfpCloud.Models
{
    public class LanguageModel
    {
        /// <summary>
        /// Culture name of the language dictionary, e.g. "en-US".
        /// </summary>
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
