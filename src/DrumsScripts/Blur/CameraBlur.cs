/*
 * Post-processes the camera image into an optional blurred copy and hands both images to listeners
 * through OnCameraBlurRenderImage. When blur is active, the source is scaled down, passed through
 * BlurMaterial Iterations times, and released right after the event, so listeners may use the
 * blurred texture only during the callback.
 */
using System;
using UnityEngine;

namespace DrumsScripts.Blur
{
	[ExecuteInEditMode]
	public class CameraBlur : MonoBehaviour
	{
		[Header("Blur Param")] [Space(10)] public Material BlurMaterial;

		[Range(0, 10)] public int Iterations;
		[Range(0, 4)] public int DownRes;
		public bool IsActive;

		public delegate void CameraBlurRenderImageDelegate(RenderTexture originalTexture, RenderTexture blurTexture, bool blurActive);

		public event CameraBlurRenderImageDelegate OnCameraBlurRenderImage;

		private void OnRenderImage(RenderTexture src, RenderTexture dst)
		{
			// The unblurred frame always reaches the destination, so the camera output itself
			// never appears blurred.
			Graphics.Blit(src, dst);
			// we are not blurred, send original texture to renderer
			if(!this.IsActive)
			{
				if(this.OnCameraBlurRenderImage != null)
				{
					this.OnCameraBlurRenderImage(src, null, false);
				}
				return;
			}
			//blur texture is our texture downscaled by DownRes
			int width = src.width >> this.DownRes;
			int height = src.height >> this.DownRes;

			RenderTexture rt = RenderTexture.GetTemporary(width, height);
			Graphics.Blit(src, rt);
			// With Iterations 0 the result is just the scaled-down copy with no blur material
			// applied.
			for(int i = 0; i < this.Iterations; i++)
			{
				RenderTexture rt2 = RenderTexture.GetTemporary(width, height);
				Graphics.Blit(rt, rt2, this.BlurMaterial);
				// The previous pass is freed once it has been read, so only one temporary texture
				// is held after each pass.
				RenderTexture.ReleaseTemporary(rt);
				rt = rt2;
			}

			if(this.OnCameraBlurRenderImage != null)
			{
				this.OnCameraBlurRenderImage(src, rt, true);
			}
			RenderTexture.ReleaseTemporary(rt);
		}

		public void startBlur()
		{
			this.IsActive = true;
		}

		public void startUnBlur()
		{
			this.IsActive = false;
		}
	}
}
