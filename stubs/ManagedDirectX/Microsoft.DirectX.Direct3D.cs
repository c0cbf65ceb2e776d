// Stand-in for Managed DirectX's Direct3D (namespace Microsoft.DirectX.Direct3D): a renderer and a
// device that run only on Windows with a graphics card. Only the members the project calls. The
// device keeps the states, lights, transforms and material it is given, and keeps each subset drawn
// in a scene with the world transform and material in force, so that a caller can see what a frame
// drew. Nothing is drawn on screen.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public enum SwapEffect { Discard = 1 }
    public enum DepthFormat { D16 = 80 }
    public enum MultiSampleType { FourSamples = 4 }
    public enum DeviceType { Hardware = 1 }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20 }
    public enum Blend { SourceAlpha = 5, InvSourceAlpha = 6 }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
    public enum LightType { Directional = 3 }
    [Flags] public enum MeshFlags { Managed = 0x220 }

    public class PresentParameters
    {
        public bool Windowed;
        public SwapEffect SwapEffect;
        public bool EnableAutoDepthStencil;
        public DepthFormat AutoDepthStencilFormat;
        public MultiSampleType MultiSample;
        public int BackBufferWidth;
        public int BackBufferHeight;
    }

    public struct Material
    {
        public Color Diffuse;
    }

    public class Light
    {
        public LightType Type;
        public Color Diffuse;
        public Vector3 Direction;
        public bool Enabled;
    }

    public class Lights
    {
        readonly List<Light> lights = new List<Light>();

        public Light this[int index]
        {
            get
            {
                while (lights.Count <= index)
                    lights.Add(new Light());
                return lights[index];
            }
        }
    }

    public class RenderStates
    {
        public bool ZBufferEnable;
        public Color Ambient;
        public bool AlphaBlendEnable;
        public Blend SourceBlend;
        public Blend DestinationBlend;
        public bool MultiSampleAntiAlias;
        public int MultiSampleMask;
        public bool Lighting;
    }

    public class Transforms
    {
        public Matrix View;
        public Matrix Projection;
        public Matrix World;
    }

    /// <summary>A subset drawn in the current scene.</summary>
    public class DrawnSubset
    {
        public Matrix World;
        public Material Material;
        public int AttributeId;
    }

    public class Device
    {
        public event EventHandler DeviceReset;
        public readonly RenderStates RenderState = new RenderStates();
        public readonly Lights Lights = new Lights();
        public readonly Transforms Transform = new Transforms();
        public readonly PresentParameters PresentationParameters;
        public Material Material;
        /// <summary>What the last scene drew, from BeginScene on.</summary>
        public readonly List<DrawnSubset> DrawnSubsets = new List<DrawnSubset>();

        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags,
            PresentParameters presentationParameters)
        {
            if (renderWindow == null)
                throw new DirectXException("No render window");
            PresentationParameters = presentationParameters;
            if (presentationParameters.Windowed && presentationParameters.BackBufferWidth == 0)
                presentationParameters.BackBufferWidth = renderWindow.ClientSize.Width;
            if (presentationParameters.Windowed && presentationParameters.BackBufferHeight == 0)
                presentationParameters.BackBufferHeight = renderWindow.ClientSize.Height;
        }

        /// <summary>
        /// Empty here; Direct3D's Clear fills the render target and depth buffer.
        /// </summary>
        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
        }

        public void BeginScene()
        {
            DrawnSubsets.Clear();
        }

        public void EndScene()
        {
        }

        /// <summary>
        /// Empty here; Direct3D's Present shows the back buffer in the window.
        /// </summary>
        public void Present()
        {
        }
    }

    public class Mesh
    {
        readonly Device device;

        Mesh(Device device)
        {
            this.device = device;
        }

        /// <summary>
        /// Only checks that the file exists; Direct3D loads the mesh's geometry from the X file,
        /// while this stub keeps none and only records which subsets are drawn.
        /// </summary>
        public static Mesh FromFile(string filename, MeshFlags options, Device device)
        {
            if (!File.Exists(filename))
                throw new DirectXException("Mesh file not found: " + filename);
            return new Mesh(device);
        }

        public void DrawSubset(int attributeId)
        {
            device.DrawnSubsets.Add(new DrawnSubset
            {
                World = device.Transform.World,
                Material = device.Material,
                AttributeId = attributeId
            });
        }
    }
}
