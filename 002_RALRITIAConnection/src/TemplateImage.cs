/*
 * Holds the originImage value that a template image request returns.
 */
namespace RALRITIA.Connection
{
    public class TemplateImage
    {
        /// <summary>
        /// originImage
        /// </summary>
        public string originImage { get; set; }
    }
}
