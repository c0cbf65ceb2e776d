/*
 * Sets up a Direct3D device on a window and draws, each frame, a grid of translucent cubes, one
 * per code in every registered cell group, tinted with the brush colour for that code.
 * InitializeGraphics must run first: it creates the device and calls OnResetDevice, which applies
 * render states and rebuilds the object library, and the same pair runs again on every
 * DeviceReset. Render reads the public camera fields, sets view, projection and lights, then walks
 * CellRecord.registCellGroup and draws each code whose object is in the library. Until a device
 * exists, Render returns without drawing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Device = Microsoft.DirectX.Direct3D.Device;

using Tierra;

namespace Tierra3D
{
    public class DrawDirectX
    {
        /// <summary>Direct3D Device </summary>
        private Device device;
        /// <summary>オブジェクト管理クラス</summary>
		private Object3DLibrary.ObjectLibrary _ObjectLibrary;

		/// <summary>描画ウィンドウのパラメータ </summary>
		private PresentParameters presentParams = new PresentParameters();
		
		/// <summary>
		/// The camera's X and Y are also used as the look-at target at z = 0, so the camera always
		/// looks straight along +Z; the default of -5 puts the z = 0 plane five units in front.
		/// </summary>
		public float cameraZpos = -5.0f;
		public float cameraYpos;
		public float cameraXpos;

		public DrawDirectX()
		{
		}
		
		/// <summary>
		/// Direct3Dを初期化
		/// </summary>
		/// <param name="renderWindows"></param>
		/// <returns></returns>
		public bool InitializeGraphics(Control renderWindows)
		{
		    try
		    {
		        // 描画ウィンドウのパラメータを設定
                presentParams.Windowed = true;
                // Direct3D 9 accepts multisampling only with the Discard swap effect, so this
                // pairs with the FourSamples setting below.
                presentParams.SwapEffect = SwapEffect.Discard;

                // Zバッファを設定
                presentParams.EnableAutoDepthStencil = true;
                presentParams.AutoDepthStencilFormat = DepthFormat.D16;

                // アンチエイリアスを設定
                presentParams.MultiSample = MultiSampleType.FourSamples;
                
                // Direct3Dを初期化
		        device = new Device(0, DeviceType.Hardware, renderWindows,
		            CreateFlags.SoftwareVertexProcessing, presentParams);

                // デバイスリセットのイベント
                device.DeviceReset += new EventHandler(OnResetDevice);

                // リセットイベント
                OnResetDevice(device, null);
		    }
		    catch (DirectXException)
		    {
		        // If the Device constructor throws on a first call, device stays null and Render
		        // draws nothing.
		        return false;
		    }
		    return true;
		}

        /// <summary>
        /// デバイスリセット
        /// </summary>
        private void OnResetDevice(object sender, EventArgs e)
        {
            // Called once by hand with the new device as sender, then again by the DeviceReset
            // handler.
            Device dev = (Device)sender;
            // レンダリングステータスを設定
            SetRenderState(dev);

            // オブジェクト読み込み
            LoadObjects(dev);
        }

        /// <summary>
        /// 読み込みオブジェクトをすべて登録。
        /// </summary>
        /// <param name="dev"></param>
        protected void LoadObjects(Device dev)
        {
            // A new library is built on each reset, replacing the one Render used before.
            _ObjectLibrary = new Object3DLibrary.ObjectLibrary(dev);
            // Codes 0 to 31 get one cube each, keyed by the code's decimal string so Render can
            // look them up with codeAry[i].ToString(); code -2 is added in the block below.
            for (int i = 0; i < 32; i++)
            {
                var _Brush = (SolidBrush)TierraOS.getCodeBrush(i);
                //属性付きオブジェクトの追加
                var _Materials = new Material[2];
                //ライブラリにX_FILE形式のオブジェクトをロードする
                _ObjectLibrary.AddLoadObject("cube.x", i.ToString());
                Object3DLibrary.Object3D _Object;

                _Object = _ObjectLibrary.GetObject(i.ToString());
                // Material 1 is white at alpha 80 and material 0 the code's brush colour at alpha
                // 200, so both blend as partly transparent with the blend modes set in
                // SetRenderState.
                _Materials[1].Diffuse = System.Drawing.Color.FromArgb(80, 255, 255, 255);
                _Materials[0].Diffuse = System.Drawing.Color.FromArgb(200, _Brush.Color.R, _Brush.Color.G, _Brush.Color.B);

                //物体に属性を設定する
                _Object.SetMaterials(_Materials);

            }

            {
                var _Brush = (SolidBrush)TierraOS.getCodeBrush(-2);
                //属性付きオブジェクトの追加
                var _Materials = new Material[2];
                //ライブラリにX_FILE形式のオブジェクトをロードする
                _ObjectLibrary.AddLoadObject("cube.x", (-2).ToString());
                Object3DLibrary.Object3D _Object;

                _Object = _ObjectLibrary.GetObject((-2).ToString());
                _Materials[1].Diffuse = System.Drawing.Color.FromArgb(80, 255, 255, 255);
                _Materials[0].Diffuse = System.Drawing.Color.FromArgb(200, _Brush.Color.R, _Brush.Color.G, _Brush.Color.B);

                //物体に属性を設定する
                _Object.SetMaterials(_Materials);
            }
            
        }

        /// <summary>
        /// レンダリングステイトを設定
        /// </summary>
        /// <param name="dev"></param>
        protected void SetRenderState(Device dev)
        {
            dev.RenderState.ZBufferEnable = true;
            //環境光を設定
            dev.RenderState.Ambient = System.Drawing.Color.White;
            // アルファブレンディングを設定
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            // SourceAlpha with InvSourceAlpha gives standard "over" blending: a cube at alpha 200
            // covers about 78 percent of what lies behind it.
            device.RenderState.DestinationBlend = Blend.InvSourceAlpha;

            // アンチエイリアスを設定
            device.RenderState.MultiSampleAntiAlias = true;
            // All mask bits are set, so each of the four samples is written.
            device.RenderState.MultiSampleMask = 0xFFFF;
            device.RenderState.Lighting = true;
        }

        /// <summary>
        /// ライトの設定
        /// </summary>
        private void SetupLights()
        {
            // 光源を設定
            device.Lights[0].Type = LightType.Directional;
            device.Lights[0].Diffuse = Color.FromArgb(255, 255, 255);
            device.Lights[0].Direction = new Vector3(1, 1, 1);
            device.Lights[1].Type = LightType.Directional;
            device.Lights[1].Diffuse = Color.FromArgb(255, 255, 255);
            device.Lights[1].Direction = new Vector3(-1, 1, -1);
            device.Lights[2].Type = LightType.Directional;
            device.Lights[2].Diffuse = Color.FromArgb(255, 255, 255);
            device.Lights[2].Direction = new Vector3(-1, -1, 1); 
            device.Lights[3].Type = LightType.Directional;
            device.Lights[3].Diffuse = Color.FromArgb(255, 255, 255);
            device.Lights[3].Direction = new Vector3(0, 1, 0);
            device.Lights[0].Enabled = true;
            device.Lights[1].Enabled = true;
            device.Lights[2].Enabled = true;
            device.Lights[3].Enabled = true;
            // Runs every frame, so this replaces the white ambient set in SetRenderState.
            device.RenderState.Ambient = System.Drawing.Color.FromArgb(0x202020);
        }
		
        /// <summary>
        /// 三次元画像作成
        /// </summary>
        public void Render()
        {
            if (device == null)
            {
                return;
            }
            
            // バックバッファをクリア
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Gray, 1.0F, 0);

            // Draw the scene
            device.BeginScene();

            // 視点を設定
            device.Transform.View = Matrix.LookAtLH(new Vector3(cameraXpos, cameraYpos, cameraZpos),
                new Vector3(cameraXpos, cameraYpos, 0), new Vector3(0, 1, 0));

            // 透視変換を行う
            int width = device.PresentationParameters.BackBufferWidth;
            int height = device.PresentationParameters.BackBufferHeight;
            // Quarter-pi field of view with the back buffer's aspect ratio; near plane 1 and far
            // plane 100 keep cubes at z = 0 visible from the default camera distance of 5.
            device.Transform.Projection = Matrix.PerspectiveFovLH((float)Math.PI / 4,
                (float)width / height, 1, 100);

            // ライトを設定
            SetupLights();

			//読み込みオブジェクトを取得
			Object3DLibrary.Object3D _Object3D = _ObjectLibrary.GetObject((0).ToString());
			
			
			//制御クラスのインスタンスを作る
			Body3D _Body3D = new Body3D(_Object3D,device);


            // セルごとのオブジェクトを描く
	        for (int j = 0; j < CellRecord.registCellGroup.Count; j++)
	        {
	            for (int i = 0; i < CellRecord.registCellGroup[j].codeAry.Length; i++)
	            {
	                var objectId = CellRecord.registCellGroup[j].codeAry[i].ToString();

	                // Only codes with a loaded object are drawn; the null check skips the rest.
	                var _Object = _ObjectLibrary.GetObject(objectId);

	                if (_Object != null)
	                {
	                    var _Body = new Body3D(_Object, device);
	                    var sBrush = (SolidBrush)TierraOS.getCodeBrush(CellRecord.registCellGroup[j].codeAry[i]);
	                    // Yaw swings between -1 and 1 radian over time; adding the colour's ARGB
	                    // value puts differently coloured cubes out of phase. For example, a sum
	                    // of 1571 gives sin(1.571), about 1 radian.
	                    _Body.SetAngle(0, (float) Math.Sin((Environment.TickCount + sBrush.Color.ToArgb())/1000.0f), 0);

	                    // Each group is a column two units apart and each code a row one unit
	                    // apart, so code 3 of group 2 sits at (4, 3, 0).
	                    _Body.SetPosition(j*2, i, 0);
	                    // The 0.8 scale leaves a gap between neighbouring cubes, assuming the
	                    // model spans one unit.
	                    _Body.SetScale(0.8f, 0.8f, 0.8f);

	                    _Body.Draw();
	                }
	            }
	        }

			_Body3D.SetScale(3,3,3);
			_Body3D.SetAngle(0,Environment.TickCount/1000.0f,0);
            
            // Called inside the scene after the cubes so extra drawing shares the same frame; as
            // written it draws nothing.
            MyRenderObject();    //自分で作る

            device.EndScene();
            // Present shows the back buffer only after EndScene closes the scene.
            device.Present();
        }
        

        /// <summary>
        /// 自分専用オブジェクトの作り方
        /// </summary>
        protected void MyRenderObject()
        {
        }
    }
}
