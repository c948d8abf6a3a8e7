namespace MailMigrationWizard.Properties
{
    using System.Drawing;

    /// <summary>
    /// The images the views show, embedded beside this file (blank 16x16 placeholders for the product's images).
    /// </summary>
    public static class Resources
    {
        public static readonly Bitmap Processing_bar = Load("Processing_bar.png");
        public static readonly Bitmap Complete = Load("Complete.png");
        public static readonly Bitmap cancel1 = Load("cancel1.png");

        /// <summary>
        /// The manifest name is this namespace plus the file name. A name that does not match gives
        /// no stream, and the Bitmap constructor throws while the class first initializes.
        /// </summary>
        private static Bitmap Load(string p_strName)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MailMigrationWizard.Properties." + p_strName));
        }
    }
}
