using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Device = Microsoft.DirectX.Direct3D.Device;
namespace Tierra3D
{
	/// <summary>
	/// 物体オブジェクトのコントロールクラス
	/// ループ時にDrawで描く。
	/// </summary>
	class Body3D
	{
		#region Private定義
		/// <summary>
		/// Angles are in radians per axis. Scale defaults to 1 so an unscaled body draws at its
		/// model size.
		/// </summary>
		private Vector3 _pos;
		private Vector3 _angle;
		private Vector3 _scale;
		private Object3DLibrary.Object3D _3Dobj;
		private Device _dev;
		#endregion

		#region PublicメソッドIF
		/// <summary>
		/// 物体クラスの初期化
		/// </summary>
		/// <param name="obj">表示オブジェクト</param>
		/// <param name="dev">レンダーデバイス</param>
		public Body3D(Object3DLibrary.Object3D obj,Device dev)
		{
			_dev = dev;
			_3Dobj = obj;
			_pos = new Vector3();
			_angle = new Vector3();
			_scale = new Vector3();
			_scale.X = _scale.Y = _scale.Z = 1;
		}
		/// <summary>
		/// トランスフォームを合成して物体を描きます
		/// </summary>
		public void Draw()
		{
			//物体のトランスフォームを作る
			Matrix _Matrix = Matrix.RotationX(_angle.X) * Matrix.RotationY(_angle.Y) * Matrix.RotationZ(_angle.Z);
			// The body is scaled first, then rotated about the origin, then moved to _pos. Because
			// scaling comes first, any non-uniform scale stays along the body's own axes.
			Matrix _T = Matrix.Transformation(new Vector3(0, 0, 0), Quaternion.Identity, _scale, new Vector3(0, 0, 0), Quaternion.RotationMatrix(_Matrix), _pos);

			_3Dobj.Draw(_T, _dev);
		}
		/// <summary>
		/// 位置を設置
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		public void SetPosition(float x,float y,float z)
		{
			_pos.X = x;
			_pos.Y = y;
			_pos.Z = z;
		}
		/// <summary>
		/// 向きを設定
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		public void SetAngle(float x, float y, float z)
		{
			// Rotation is applied about X, then Y, then Z, in that order.
			_angle.X = x;
			_angle.Y = y;
			_angle.Z = z;
		}
		/// <summary>
		/// スケールを設定
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		public void SetScale(float x, float y, float z)
		{
			_scale.X = x;
			_scale.Y = y;
			_scale.Z = z;
		}
		#endregion

	}
}
