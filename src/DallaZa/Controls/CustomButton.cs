using System;
using System.Drawing;
using System.Windows.Forms;

namespace DallaZa
{
    public class CustomButton : Button
    {
        private Image image;
        private Image highlitedImage;
        private bool mouseOver;

        public new Image Image
        {
            get { return image; }
            set { image = value; updateImage(); }
        }

        public Image HighlitedImage
        {
            get { return highlitedImage; }
            set { highlitedImage = value; updateImage(); }
        }

        private void updateImage()
        {
            base.Image = mouseOver && highlitedImage != null ? highlitedImage : image;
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
