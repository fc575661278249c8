// Stands in for MigraDoc 1.50's AddImage(string fileName) overloads, which MigraDocCore (its MIT port) only has as AddImage(IImageSource).
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;

namespace MigraDocCore.DocumentObjectModel
{
    public static class ImageFileExtensions
    {
        public static Image AddImage(this Cell cell, string fileName)
        {
            return cell.AddImage(ImageSource.FromFile(fileName));
        }

        /// <summary>
        /// An empty file name (a device state without an icon) places no image; the document is still built.
        /// </summary>
        public static Image AddImage(this Paragraph paragraph, string fileName)
        {
            return string.IsNullOrEmpty(fileName) ? new Image() : paragraph.AddImage(ImageSource.FromFile(fileName));
        }
    }
}
