using UnityEngine;

namespace DrumsScripts.Blur
{
	public class BlurImage : MonoBehaviour
	{
		public Material imageMaterial;
		public CameraBlur cameraBlur;

		private void Start()
		{
			int screentTextureId = Shader.PropertyToID("_ScreenTexture");
			this.cameraBlur.OnCameraBlurRenderImage += (originalTex, blurTex, blurActive) =>
			{
				imageMaterial.SetTexture(screentTextureId, blurActive ? blurTex : originalTex);
			};
		}
	}
}
