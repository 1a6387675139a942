/*
 * A picture box with a hand cursor and transparent background that shows the hover image while the
 * mouse is over it and the normal image after it leaves. SetNormalImage shows its image at once,
 * while SetHoverImage only stores it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

class HoverPictureBox : PictureBox
{
  Image currImg;
  Image mOverImg;
 
  public Image GetNormalImage()
  {
    return currImg;
  }
  public void SetNormalImage(Image value)
  {
    this.currImg = value;
    this.Image = value;
  }
  public Image GetHoverImage()
  {
    return mOverImg;
  }
  public void SetHoverImage(Image value)
  {
    this.mOverImg = value;
  }

  public HoverPictureBox()
    : base()
  {
    this.Cursor = System.Windows.Forms.Cursors.Hand;      
    this.BackColor = Color.Transparent;
  }

  protected override void OnMouseEnter(EventArgs e)
  {
    Image = GetHoverImage();
  }

  protected override void OnMouseLeave(EventArgs e)
  {
    Image = GetNormalImage();
  }
}
