/*
 * Handles two-photo projects on top of PhotoManager. New photos become BiPhotoProject instances,
 * and editing accepts only that type. The second photo's original is read from storage the first
 * time a project is edited. EditBiPhoto encodes a snapshot as JPEG and stores it as the second
 * photo's working stream.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using UIFramework.Common;

namespace UIFramework.Photo
{
    /// <summary>
    /// The photo manager which supports the following operation:
    /// 1. Add photo
    /// 2. Edit photo
    /// 3. Edit black and white
    /// 4. Retrieve original photo
    /// </summary>
    public class BiPhotoManager : PhotoManager
    {
        public override void BeginEditNewPhoto(Stream imageStream)
        {
            // A null stream clears the active photo instead of creating a project.
            if (imageStream == null)
            {
                this.ActivePhoto = null;
                return;
            }

            // The project starts with a single photo.
            Photo project = new BiPhotoProject(imageStream);
            
            this.AddPhoto(project);
            this.BeginEditPhoto(project);
        }

        /// <summary>
        /// Begin editing photo
        /// </summary>
        /// <param name="photo"></param>
        public override void BeginEditPhoto(Photo photo)
        {
            if(photo == null)
            {
                this.ActivePhoto = null;
                return;
            }

            // Any photo that is not a BiPhotoProject is rejected here, so plain photos cannot
            // become active.
            BiPhotoProject project = photo as BiPhotoProject;
            if(project == null)
            {
                throw new InvalidOperationException("Photo is not in type of BiPhotoProject");
            }

            // The second original is loaded only when the project has one and it is not loaded
            // yet. If the file cannot be opened, LoadBiOrigStream sets HasAnotherPhoto to false.
            if (project.HasAnotherPhoto && project.OriginalStream2 == null)
            {
                project.LoadBiOrigStream();
            }

            base.BeginEditPhoto(project);
        }

        /// <summary>
        /// Save edited photo
        /// </summary>
        /// <param name="snapshot"></param>
        public void EditBiPhoto(WriteableBitmap snapshot)
        {
            // A null snapshot leaves the project unchanged.
            if (snapshot == null)
            {
                return;
            }

            if (this.ActivePhoto == null)
            {
                throw new InvalidOperationException("ActivePhoto property is null");
            }

            this.Timestamp(this.ActivePhoto);

            MemoryStream ms = new MemoryStream();
            // The JPEG is encoded at the snapshot's own pixel size, using the shared quality
            // setting.
            snapshot.SaveJpeg(ms, snapshot.PixelWidth, snapshot.PixelHeight, 0, Constant.JpegQuality);
            BiPhotoProject project = this.ActivePhoto as BiPhotoProject;
            project.Stream2 = ms;
        }
    }
}
