/*
 * The form wires the simulation to the screen in a fixed order. Load sets up the 3D view, then
 * starts the timer; the designer gives it a 50 ms interval. Each tick advances the soup one turn,
 * then redraws the soup picture, the cell count and the 3D scene, so all three show the same turn.
 * The check boxes only flip drawing flags on the shared TierraOS, and the arrow and page keys move
 * the DirectX camera, which is read again on the next Render.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Tierra;

namespace Tierra3D
{
    /// <summary>
    /// Runs one turn of the simulation on each timer tick and shows the soup and the 3D view.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Both are internal; the window tests read the simulation and the camera through them.
        /// </summary>
        internal TierraOS tierraOS = new TierraOS();
        internal DrawDirectX drawDirectX = new DrawDirectX();
        /// <summary>
        /// Stays empty unless the 3D device could not be made.
        /// </summary>
        private string countSuffix = "";

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // On false the timer still runs and Render is still called on every tick; the suffix
            // only tells the user the 3D panel stays blank.
            if (!drawDirectX.InitializeGraphics(panel3D))
            {
                countSuffix = "  (3D view off)";
            }
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            tierraOS.mainExe();

            // The old bitmap is disposed only after the new one is assigned, so the picture box
            // never holds a disposed image.
            Image oldImage = soupPictureBox.Image;
            soupPictureBox.Image = tierraOS.getImage(soupPictureBox.Width, soupPictureBox.Height);
            if (oldImage != null)
                oldImage.Dispose();

            cellCountLabel.Text = "Cells: " + tierraOS.getCpuNum() + countSuffix;

            drawDirectX.Render();
        }

        private void cellCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            tierraOS.isDrawCell = cellCheckBox.Checked;
        }

        private void codeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            tierraOS.isDrawCode = codeCheckBox.Checked;
        }

        /// <summary>
        /// 矢印キーでカメラを上下左右に、PageUp/PageDownで前後に動かす
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey runs before the focused control gets the key, so arrows move the
            // camera even when a check box has focus. Returning true swallows the key. keyData
            // includes modifiers, so Shift+Left matches no case and goes to the base class.
            switch (keyData)
            {
                case Keys.Left: drawDirectX.cameraXpos -= 1; return true;
                case Keys.Right: drawDirectX.cameraXpos += 1; return true;
                case Keys.Up: drawDirectX.cameraYpos += 1; return true;
                case Keys.Down: drawDirectX.cameraYpos -= 1; return true;
                case Keys.PageUp: drawDirectX.cameraZpos += 1; return true;
                case Keys.PageDown: drawDirectX.cameraZpos -= 1; return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
