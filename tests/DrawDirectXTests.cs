/*
 * Registers a genome containing empty slots and renders one frame. It then reads the private
 * device field by reflection to inspect the stub's DrawnSubsets. Subsets with attribute 0 are
 * counted as cubes.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using Tierra;
using Tierra3D;
using Xunit;

namespace Tierra.Tests
{
    public class DrawDirectXTests
    {
        [Fact]
        public void RenderDrawsOneCubeForEachCodeWithAnObject()
        {
            new TierraOS();
            var soup = Enumerable.Repeat(-1, 30000).ToArray();
            // With length 2 the recorded code is {5, -1}: one real code and one free slot.
            soup[0] = 5;
            int withFreeSlot = CellRecord.registCell(new Cpu(1, 0) { head = 0, length = 2 }, soup);
            var draw = new DrawDirectX();
            Assert.True(draw.InitializeGraphics(new Panel { Size = new Size(400, 300) }));
            draw.Render();

            var device = (Device)typeof(DrawDirectX).GetField("device", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(draw);
            var cubes = device.DrawnSubsets.Where(s => s.AttributeId == 0).ToList();
            int expected = 0;
            for (int j = 0; j < CellRecord.registCellGroup.Count; j++)
            {
                var codes = CellRecord.registCellGroup[j].codeAry;
                for (int i = 0; i < codes.Length; i++)
                {
                    // Record j's cubes sit at x = 2j and code i at y = i; for example, record 3's
                    // fifth code is expected at (6, 4, 0).
                    var at = cubes.Where(s => s.World.M41 == 2 * j && s.World.M42 == i && s.World.M43 == 0).ToList();
                    if (codes[i] == -1)
                    {
                        Assert.Empty(at);
                        continue;
                    }
                    expected++;
                    var colour = ((SolidBrush)TierraOS.getCodeBrush(codes[i])).Color;
                    // Each cube's diffuse colour is its code's brush colour with alpha 200.
                    Assert.Equal(Color.FromArgb(200, colour).ToArgb(), Assert.Single(at).Material.Diffuse.ToArgb());
                }
            }
            // Every cube is accounted for, so no code is drawn twice and no free slot is drawn.
            Assert.Equal(expected, cubes.Count);
            Assert.Contains(cubes, s => s.World.M41 == 2 * withFreeSlot);
        }

        [Fact]
        public void WithoutAWindowTheViewIsOff()
        {
            var draw = new DrawDirectX();
            // With no window InitializeGraphics reports false, and Render must still be callable
            // without throwing.
            Assert.False(draw.InitializeGraphics(null));
            draw.Render();
        }
    }
}
