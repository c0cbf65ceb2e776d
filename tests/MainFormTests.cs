/*
 * Shows a real MainForm and pumps messages until the soup has a cell, giving up after ten seconds.
 * It then pumps twenty more times so the timer's ticks redraw the label and picture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Tierra3D;
using Xunit;

namespace Tierra.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void WindowRunsTurnsShowsTheSoupAndMovesTheCamera()
        {
            using (var form = new MainForm())
            {
                form.Show();
                var label = form.Controls["cellCountLabel"];
                var picture = (PictureBox)form.Controls["soupPictureBox"];
                var deadline = DateTime.Now.AddSeconds(10);
                while (form.tierraOS.getCpuNum() == 0 && DateTime.Now < deadline)
                    Application.DoEvents();
                for (int i = 0; i < 20; i++)
                    Application.DoEvents();

                // StartsWith allows for the "(3D view off)" suffix.
                Assert.StartsWith("Cells: " + form.tierraOS.getCpuNum(), label.Text);
                Assert.NotEqual(Color.Black.ToArgb(), ((Bitmap)picture.Image).GetPixel(40, 6).ToArgb());

                ((CheckBox)form.Controls["codeCheckBox"]).Checked = true;
                Assert.True(form.tierraOS.isDrawCode);

                // 0x100 is WM_KEYDOWN. PreProcessMessage routes it through ProcessCmdKey, so one
                // Left press takes cameraXpos from 0 to -1.
                var key = Message.Create(form.Handle, 0x100, (IntPtr)Keys.Left, IntPtr.Zero);
                form.PreProcessMessage(ref key);
                Assert.Equal(-1, form.drawDirectX.cameraXpos);
            }
        }
    }
}
