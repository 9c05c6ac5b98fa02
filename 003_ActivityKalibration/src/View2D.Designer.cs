using System.Drawing;
using System.Windows.Forms;


#nullable disable
namespace ActivityKalibration;

internal sealed class View2D : Form
{
  private PictureBox pbImage;

  public View2D(Image img)
  {
    InitializeComponent();
    pbImage.Image= img;
  } 

  private void InitializeComponent()
  {
    pbImage = new PictureBox();
    SuspendLayout();
    pbImage.Location = new Point(1, 1);
    pbImage.Name = "pbImage";
    pbImage.Size = new Size(652, 709);
    pbImage.TabIndex = 0;
    pbImage.TabStop = false;
    AutoScaleBaseSize = new Size(5, 13);
    ClientSize = new Size(658, 713);
    Controls.Add(pbImage);
    FormBorderStyle = FormBorderStyle.FixedToolWindow;
    Name = nameof(View2D);
    Text = nameof(View2D);
    ResumeLayout(false);
  }

}
