/*
 * Button that shows HighlightedImage while the mouse is over it and Image otherwise. Both pictures
 * are kept in their own fields, and updateImage pushes the right one to the base Button whenever
 * either image or the hover state changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DallaZa
{
    public class CustomButton : Button
    {
        private Image image;
        private Image highlightedImage;
        private bool mouseOver;

        public new Image Image
        {
            get { return image; }
            set { image = value; updateImage(); }
        }

        public Image HighlightedImage
        {
            get { return highlightedImage; }
            set { highlightedImage = value; updateImage(); }
        }

        private void updateImage()
        {
            // Without a highlighted image the normal one stays shown; with an image the text goes
            // below it, and without one text and image overlay.
            base.Image = mouseOver && highlightedImage != null ? highlightedImage : image;
            this.TextImageRelation = base.Image != null ? TextImageRelation.ImageAboveText : TextImageRelation.Overlay;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseOver = true;
            updateImage();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseOver = false;
            updateImage();
            base.OnMouseLeave(e);
        }
    }
}
