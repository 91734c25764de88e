/*
 * Shows the CameraBlur output through a material: each time that camera renders, the material's
 * screen texture is set to the blurred image while blur is active, or to the original image
 * otherwise.
 */
using UnityEngine;

namespace DrumsScripts.Blur
{
	public class BlurImage : MonoBehaviour
	{
		public Material imageMaterial;
		public CameraBlur cameraBlur;

		private CameraBlur.CameraBlurRenderImageDelegate _onCameraBlurRenderImage;

		private void Start()
		{
			// The shader property ID is looked up once so the per-frame callback does not look it
			// up by name.
			int screentTextureId = Shader.PropertyToID("_ScreenTexture");
			this._onCameraBlurRenderImage = (originalTex, blurTex, blurActive) =>
			{
				imageMaterial.SetTexture(screentTextureId, blurActive ? blurTex : originalTex);
			};
			this.cameraBlur.OnCameraBlurRenderImage += this._onCameraBlurRenderImage;
		}

		private void OnDestroy()
		{
			// Removing the same stored delegate instance is what detaches it; a fresh lambda would
			// not match.
			this.cameraBlur.OnCameraBlurRenderImage -= this._onCameraBlurRenderImage;
		}
	}
}
