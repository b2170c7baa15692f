namespace Fenrobex.Tokinet.Common.TokiShikibetsuJoho.Properties
{
    /// <summary>
    /// The strings of Resources.resx (embedded as Fenrobex.Tokinet.Common.TokiShikibetsuJoho.Properties.Resources.resources).
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new System.Resources.ResourceManager("Fenrobex.Tokinet.Common.TokiShikibetsuJoho.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The system public key's file name, read beside the assembly by SystemKey.
        /// </summary>
        internal static string publicKeyFile
        {
            get { return ResourceManager.GetString("publicKeyFile", resourceCulture); }
        }
    }
}
