namespace DormeLix.Presenter.Pdf
{
    using System.IO;
    using PdfSharp.Pdf;
    using PdfSharp.Pdf.IO;

    public static class PdfHelper
    {
        /// <summary>
        /// Appends the pages of files, in order, into outFile. Each file gets one bookmark, titled
        /// with its name without extension, pointing at its first page.
        /// </summary>
        public static void MergePdfFilesWithBookMark(string[] files, string outFile)
        {
            using (var output = new PdfDocument())
            {
                foreach (var file in files)
                {
                    using (var input = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                    {
                        PdfPage first = null;
                        foreach (var page in input.Pages)
                        {
                            var added = output.AddPage(page);
                            if (first == null)
                                first = added;
                        }
                        if (first != null)
                            output.Outlines.Add(Path.GetFileNameWithoutExtension(file), first);
                    }
                }
                output.Save(outFile);
            }
        }
    }
}
