namespace WpfpCloud.ViewModels
{
    public class BaseModel
    {
        private static BaseModel instance;

        public static BaseModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BaseModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// Filled by the MEF composition at start-up with every exported language dictionary.
        /// </summary>
        public ImportModule ImportCatalog { get; } = new ImportModule();
    }
}
