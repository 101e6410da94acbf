/*
 * Holds one launchable entry, either a packaged app or a desktop executable, and turns its stored
 * image path into a WPF image on request. Packaged entries come from the first two constructors
 * and keep the same id in both Id and IDorExePath. Desktop entries come from the path constructor,
 * which leaves Id null. That null Id is what makes Thumbnail extract the executable's associated
 * icon instead of loading ThumbnailPath as an image file.
 */
using System;
using System.Linq;

using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows.Interop;
using System.IO;

namespace ReadingMode
{
    public class MetroAppsElement
    {
        public String Name { get; set; }

        public Boolean isMetro { get; set; }

        public String IDorExePath
        {
            get;
            set;
        }

        public String Id { get; set; }

        public String ThumbnailPath { set; get; }

        public String BackgroundColor { get; set; }

        public DateTimeOffset createDate { get; set; }

        /// <summary>
        /// Builds a new image on every read and returns null when ThumbnailPath does not point at
        /// an existing file.
        /// </summary>
        public BitmapImage Thumbnail
        {
            get
            {
                BitmapImage newImage = null;
                if (string.IsNullOrEmpty(Id))
                {
                    if (File.Exists(ThumbnailPath))
                    {
                        using (Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(ThumbnailPath))
                        {
                            // The icon handle is converted to a bitmap and encoded as BMP into
                            // memory, so the image is built from bytes rather than from the icon,
                            // which is disposed when the using block ends.
                            BitmapSource bms = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                            MemoryStream ms = new MemoryStream();
                            BitmapEncoder encoder = new BmpBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(bms));
                            encoder.Save(ms);
                            newImage = new System.Windows.Media.Imaging.BitmapImage();
                            newImage.BeginInit();
                            // ToArray copies the encoded bytes into a second stream that the image
                            // reads from, so closing the first stream afterwards does not touch
                            // it.
                            newImage.StreamSource = new MemoryStream(ms.ToArray());
                            newImage.EndInit();
                            ms.Close();
                        }
                    }

                }
                else
                {
                    Uri uri = File.Exists(ThumbnailPath) ? new Uri(ThumbnailPath) : null;
                    if (uri != null)
                    {
                        newImage = new System.Windows.Media.Imaging.BitmapImage(uri);

                    }
                }
                return newImage;
            }
        }

        public MetroAppsElement(string fullName, string id, string imagePath, string bgColor)
        {
            this.Name = fullName;
            this.Id = id;
            this.ThumbnailPath = imagePath;
            this.BackgroundColor = bgColor;

            this.IDorExePath = id;

            this.isMetro = true;
        }

        public MetroAppsElement(string fullName, string id, string imagePath, string bgColor,DateTimeOffset date)
        {
            this.Name = fullName;
            this.Id = id;
            this.ThumbnailPath = imagePath;
            this.BackgroundColor = bgColor;

            this.IDorExePath = id;

            this.isMetro = true;

            this.createDate = date;
        }

        /// <summary>
        /// For a desktop entry the name is the file name without its extension, so
        /// "C:\Tools\notepad.exe" becomes "notepad", and the same path is the icon source.
        /// </summary>
        public MetroAppsElement(String path, DateTimeOffset date)
        {
            this.Name = System.IO.Path.GetFileNameWithoutExtension(path);
            
            this.IDorExePath = path;
            this.Id = null;
            this.ThumbnailPath = path;

            this.isMetro = false;
            this.createDate = date;
        }
    }
}
