/*
 * Plays a video through a native decoder into a Texture2D that serves as the Renderer's main
 * texture. Awake runs init, which makes a zero-size texture, assigns it, and creates the native
 * video from the serialized paths, then auto-plays if set. setPath replaces the native video. Each
 * Update sizes the texture once the native side reports dimensions, shows the renderer and raises
 * OnVideoReady after the first frame, and, while Playing, advances the video by the frame time and
 * adopts the returned state. Playback also pauses when the app goes inactive and resumes on return
 * only if it was paused then.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace Shared {
	[RequireComponent(typeof(Renderer))]
	public class VideoTexture : MonoBehaviour {
		public delegate void VideoTextureDelegate(VideoTexture videoTexture);
		public event VideoTextureDelegate OnVideoComplete;
		public event VideoTextureDelegate OnVideoReady;
		
		[DllImport("shared")]
		private static extern IntPtr Shared_VideoTexture_New(string videoPath, string audioPath, bool shouldStream);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_Delete(IntPtr videoTextureHandle);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_SetTexture(IntPtr videoTextureHandle, int textureId);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_Play(IntPtr videoTextureHandle);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_Pause(IntPtr videoTextureHandle);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_SetLoopMax(IntPtr videoTextureHandle, int loopMax);

		[DllImport("shared")]
		private static extern int Shared_VideoTexture_Update(IntPtr videoTextureHandle, float elapsedTime);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_GetSize(IntPtr videoTextureHandle, ref int outWidth, ref int outHeight);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_SetVolume(IntPtr videoTextureHandle, float volume);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_SetIsMuted(IntPtr videoTextureHandle, bool isMuted);

		[DllImport("shared")]
		private static extern bool Shared_VideoTexture_GetDidInitTexture(IntPtr videoTextureHandle);

		[DllImport("shared")]
		private static extern void Shared_VideoTexture_SetFrame(IntPtr videoTextureHandle, int x, int y, int width, int height);
		
		/// <summary>
		/// Used by createVideoTexture; when _audioPath is empty, it is set to this path.
		/// </summary>
		[SerializeField]
		private string _videoPath;
		
		[SerializeField]
		private string _audioPath;
		
		[SerializeField]
		private bool _shouldAutoPlay;
		
		[SerializeField]
		private bool _shouldStream;
		
		/// <summary>
		/// Lets init run once, although both Awake and createVideoTexture call it.
		/// </summary>
		private bool _didInit;
		/// <summary>
		/// Records whether OnVideoReady has fired for the current native video; it is reset when a
		/// new video is created.
		/// </summary>
		private bool _didInitTexture;
		/// <summary>
		/// Mirrors the native playback state; only Playing lets Update advance the video, and
		/// releasing the video resets it to Paused.
		/// </summary>
		private VideoTextureState _state;
		/// <summary>
		/// Set only when the app going inactive caused the pause, so a video the caller paused is
		/// not resumed.
		/// </summary>
		private bool _didPauseOnActiveStateChanged;
		
		/// <summary>
		/// Zero when no native video exists; most methods check it first.
		/// </summary>
		private IntPtr _videoTextureHandle;
		private Texture2D _videoTexture;
		
		/// <summary>
		/// Filled by reference from Shared_VideoTexture_GetSize.
		/// </summary>
		private int _width;
		private int _height;
		
		//---------------------------------------------------------------//
        // UNITY METHODS
        //---------------------------------------------------------------//
        public void Awake() {
            init();
            // Auto-play needs a non-empty video path.
            if (_shouldAutoPlay && (!string.IsNullOrEmpty(_videoPath))) {
                play();
            }

            // Removed again in OnDestroy.
            GameManager.OnAppActiveStateChanged += onAppActiveStateChanged;
        }

        private void onAppActiveStateChanged(bool isActive) {
	        // Example: Playing when the app goes inactive sets the flag and pauses; on return the
	        // flag is cleared and play runs. If the video was already paused, the flag stays false
	        // and nothing resumes.
	        if (isActive) {
		        if (_didPauseOnActiveStateChanged) {
			        _didPauseOnActiveStateChanged = false;
			        play();
		        }
	        } else {
		        if (_state == VideoTextureState.Playing) {
			        _didPauseOnActiveStateChanged = true;
			        pause();
		        }
	        }
        }

        private void init()
        {
	        if (!_didInit) {
		        _didInit = true;
		        _state = VideoTextureState.Paused;
		        // Zero size means "size not known yet", which Update checks; the texture has no
		        // mip chain and is not linear.
		        _videoTexture = new Texture2D(0, 0, TextureFormat.BGRA32, false, false);
		        // Renderer.material gives this renderer its own material instance, so other
		        // renderers keep their texture.
		        GetComponent<Renderer>().material.mainTexture = _videoTexture;

		        createVideoTexture();
	        }
        }
		
		public void OnDestroy() {
			GameManager.OnAppActiveStateChanged -= onAppActiveStateChanged;
			
			OnVideoComplete = null;
			OnVideoReady = null;

            // The native video is released before its target texture is destroyed, since the
            // native side was given this texture's id.
            releaseVideoTexture();
            Destroy(_videoTexture);
		}
		
		public void Update() {
            if (_videoTextureHandle != IntPtr.Zero) {
                // Runs only while the texture is 0x0. For example, a reported 640x360 resizes it,
                // and Apply(false, true) uploads it and makes it no longer readable. A zero in
                // either dimension retries on the next frame.
                if ((_videoTexture.width == 0) && (_videoTexture.height == 0)) {
                    Shared_VideoTexture_GetSize(_videoTextureHandle, ref _width, ref _height);

                    if ((_width != 0) && (_height != 0)) {
                        _videoTexture.Resize(_width, _height);
                        _videoTexture.Apply(false, true);
                    }
                }

                // Polled each frame until the native side reports true, then handled once.
                if (!_didInitTexture && Shared_VideoTexture_GetDidInitTexture(_videoTextureHandle)) {
                    _didInitTexture = true;
                    GetComponent<Renderer>().enabled = true;
					if (OnVideoReady != null) {
						OnVideoReady(this);
					}
                }

                if (_state == VideoTextureState.Playing) {
	                // The returned int is cast to the state, so Paused or Done from native code
	                // stops further advancing.
	                _state = (VideoTextureState)Shared_VideoTexture_Update(_videoTextureHandle, Time.deltaTime);
                    // OnVideoComplete fires once, because a Done state stops further native
                    // updates until a new path is set.
                    if (_state == VideoTextureState.Done) {
	                    if (OnVideoComplete != null) {
		                    OnVideoComplete(this);
	                    }
                    }
                }
            }
		}
		
		//---------------------------------------------------------------//
        // VIDEO TEXTURE METHODS
        //---------------------------------------------------------------//
		public void setPath(string videoPath) {
			setPath(videoPath, null);
		}
		
		/// <summary>
		/// The previous video is released at once, leaving the state Paused, so play must be called
		/// again for the new one.
		/// </summary>
		public void setPath(string videoPath, string audioPath) {
			_videoPath = videoPath;
			_audioPath = audioPath;
			
			createVideoTexture();
		}
		
		/// <summary>
		/// Only affects the next native video, that is, the next setPath call.
		/// </summary>
		public void setShouldStream(bool shouldStream) {
			_shouldStream = shouldStream;
		}
		
		private void createVideoTexture() {
			init();
			// With an empty video path, the old video is still released and none is created.
			releaseVideoTexture();
			
			if (!string.IsNullOrEmpty(_videoPath)) {
				if (string.IsNullOrEmpty(_audioPath)) {
					_audioPath = _videoPath;
				}
				
				// Both paths pass through AppTool.GetResourcePath first.
				_videoTextureHandle = Shared_VideoTexture_New(AppTool.GetResourcePath(_videoPath), AppTool.GetResourcePath(_audioPath), _shouldStream);
				// If native creation returns zero, no texture is bound and the renderer keeps its
				// current visibility.
				if (_videoTextureHandle != IntPtr.Zero) {
					// Back to zero size, so Update takes the new video's size.
					_videoTexture.Resize(0, 0);
					Shared_VideoTexture_SetTexture(_videoTextureHandle, _videoTexture.GetNativeTextureID());
					// Hidden until the first frame has been written, so no empty texture shows; the
					// new video reports its ready again.
					GetComponent<Renderer>().enabled = false;
					_didInitTexture = false;
				}
			}
		}

        private void releaseVideoTexture() {
            if (_videoTextureHandle != IntPtr.Zero) {
                Shared_VideoTexture_Delete(_videoTextureHandle);
                _videoTextureHandle = IntPtr.Zero;
                _state = VideoTextureState.Paused;
            }
        }

		public void play() {
            if (_videoTextureHandle != IntPtr.Zero) {
                // Only starts from Paused, so a Done video is not restarted by play.
                if (_state == VideoTextureState.Paused) {
                    Shared_VideoTexture_Play(_videoTextureHandle);
                    _state = VideoTextureState.Playing;
                }
            }
		}
		
		public void pause() {
            if (_videoTextureHandle != IntPtr.Zero) {
                // Only acts on Playing, so pausing a Done or already paused video does nothing.
                if (_state == VideoTextureState.Playing) {
                    Shared_VideoTexture_Pause(_videoTextureHandle);
                    _state = VideoTextureState.Paused;
                }
            }
		}
		
		public VideoTextureState getState() {
			return _state;
		}
		
		public void setLoopMax(int loopMax) {
			Shared_VideoTexture_SetLoopMax(_videoTextureHandle, loopMax);
		}
		
		public void setVolume(float volume) {
			Shared_VideoTexture_SetVolume(_videoTextureHandle, volume);
		}
		
		public void setIsMuted(bool isMuted) {
			Shared_VideoTexture_SetIsMuted(_videoTextureHandle, isMuted);
		}
		
		public void setFrame(float x, float y, float width, float height) {
			// The casts truncate toward zero; for example, 10.9 becomes 10 and -1.5 becomes -1.
			Shared_VideoTexture_SetFrame(_videoTextureHandle, (int)x, (int)y, (int)width, (int)height);
		}
	}
}
