/*
 * Plain PDF export settings: the page width defaults to 1920 and every flag to false.
 */
namespace IxtaVan.Desktop.Model
{
    public class PDFTemp
    {
        public bool IsExportImagePDF;
        public int PageWidth;
        public bool IsExportSingleImage;
        public bool IsIncludeHide;

        public PDFTemp() : base()
        {
            PageWidth = 1920;
        }
    }
}
