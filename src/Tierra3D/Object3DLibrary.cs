/*
 * Loads meshes from X files into a dictionary by key and draws them with one material per subset.
 * ObjectLibrary takes the device at construction because Mesh.FromFile needs it for every load. An
 * Object3D draws nothing until SetMaterials is called, because its subset loop runs over a
 * material array that starts empty.
 */
using System.Collections.Generic;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace Object3DLibrary
{
	/// <summary>
	/// キーで管理する表示オブジェクトのライブラリ
	/// </summary>
	class ObjectLibrary
	{
		private Device _dev;
		private Dictionary<string, Object3D> _objects = new Dictionary<string, Object3D>();

		public ObjectLibrary(Device dev)
		{
			_dev = dev;
		}
		/// <summary>
		/// X_FILEをメッシュとして読み込み、キーで登録します
		/// </summary>
		public void AddLoadObject(string fileName, string key)
		{
			// Loading again under a key already present replaces the earlier object.
			_objects[key] = new Object3D(Mesh.FromFile(fileName, MeshFlags.Managed, _dev));
		}
		/// <summary>
		/// キーの表示オブジェクト、無ければnull
		/// </summary>
		public Object3D GetObject(string key)
		{
			Object3D obj;
			_objects.TryGetValue(key, out obj);
			return obj;
		}
	}

	/// <summary>
	/// メッシュとサブセットごとの属性を持つ表示オブジェクト
	/// </summary>
	class Object3D
	{
		private Mesh _mesh;
		private Material[] _materials = new Material[0];

		public Object3D(Mesh mesh)
		{
			_mesh = mesh;
		}
		/// <summary>
		/// サブセットごとに一つの属性を設定
		/// </summary>
		public void SetMaterials(Material[] materials)
		{
			_materials = materials;
		}
		/// <summary>
		/// ワールド変換を設定し、サブセットを各自の属性で描きます
		/// </summary>
		public void Draw(Matrix world, Device dev)
		{
			dev.Transform.World = world;
			// Subset i is drawn with material i; subsets beyond the array's length are not drawn.
			for (int i = 0; i < _materials.Length; i++)
			{
				dev.Material = _materials[i];
				_mesh.DrawSubset(i);
			}
		}
	}
}
