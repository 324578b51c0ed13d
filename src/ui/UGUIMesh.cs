using UnityEngine;

namespace iron.ui
{
	[ExecuteInEditMode]
	public class UGUIMesh : MonoBehaviour
	{
		[SerializeField]
		private Mesh mesh;

		[SerializeField]
		private Material material;

		private Texture texture;

		void OnEnable()
		{
			updateGeometry();
		}

		void OnDisable()
		{
			GetComponent<CanvasRenderer>().Clear();
		}

		public void SetTexture(Texture texture)
		{
			this.texture = texture;
		}

		#if UNITY_EDITOR
		void LateUpdate()
		{
			updateGeometry();
		}
		#endif

		private void updateGeometry()
		{
			CanvasRenderer canvasRenderer = GetComponent<CanvasRenderer>();
			canvasRenderer.SetMesh(mesh);
			canvasRenderer.SetMaterial(material, texture);
		}
	}
}
