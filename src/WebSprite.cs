/*
 * Shows an image downloaded from a URL on a sprite widget and, if set, on a button. All components
 * share one static cache of per-URL Pointer objects. Each Pointer counts references, queues
 * callbacks while its download runs, and drops its sprite five seconds after the count reaches
 * zero unless it is marked as cached. Setting spriteUrl retains the pointer, applies the sprite
 * when it is ready and releases right away, so a reference lasts only while waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebSprite : MonoBehaviour {

	private string _url;

	public UI2DSprite showSpriteAt;
	public bool       putInCache;
	public UIButton   button;
	public string defaultUrl;

	private class Pointer {

		private int                _refs;
		private string             _url;
		private bool               _is_loading;
		private bool               _cancel_download;
		private List<CallbackVoid> _waiting_list = new List<CallbackVoid> ();
		private Sprite             _sprite;
		private bool               _allowNoRefs;

		public Pointer (string url) {

			_url = url;
		}

		public Sprite sprite {
			get {
				return _sprite;
			}
		}

		/// <summary>
		/// If a download is running, the cancel flag keeps its result from being stored or
		/// delivered.
		/// </summary>
		private void cleanUp() {

			_waiting_list.Clear ();
			_sprite = null;
			if (_is_loading) {
				_cancel_download = true;
			}
		}

		private IEnumerator downloadTexture() {

			_is_loading = true;
			WWW pic = new WWW(_url);

			yield return pic;

			_is_loading = false;

			// Queued callbacks run only when a sprite was made; on error or cancel they are
			// dropped, because the queue is cleared in every case.
			if (pic.error == null) {

				Texture2D texture   = pic.texture;
				if ((texture != null) && ! _cancel_download) {

					// Uses the whole texture with a centered pivot.
					Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f,0.5f));
					if (sprite != null) {

						_sprite = sprite;
						for (int i = 0; i < _waiting_list.Count; i++) {
							_waiting_list [i] ();
						}
					}
				}
			}
			else {

				Debug.LogWarning("Download failed " + pic.error);
			}

			_waiting_list.Clear ();
		}

		public void release() {

			if (_refs > 0) {
				_refs--;
			}

			// Cached pointers are never scheduled for cleanup; several releases can each start
			// their own wait.
			if (!_allowNoRefs && _refs == 0) {

				EachSecond.startCoroutine(waitUntilDestroy());
			}
		}

		private IEnumerator waitUntilDestroy() {

			yield return new WaitForSeconds(5);

			// A retain during the five seconds raises the count again and keeps the sprite.
			if (_refs == 0) {
				cleanUp ();
			}
		}

		public void putToCache() {
			_allowNoRefs = true;
		}

		public void retain(CallbackVoid callback) {

			_refs++;
			if (_sprite != null) {
				callback ();
			} else {

				// Clears any earlier cancel, so a download already in flight can deliver to this
				// new waiter.
				_cancel_download = false;
				_waiting_list.Add(callback);

				if (! _is_loading) {

					_is_loading = true;
					EachSecond.startCoroutine(downloadTexture());
				}
			}
		}
	}

	static private Dictionary<string, Pointer> _cache = new Dictionary<string, Pointer> ();
	static private Pointer getUrlPointer(string url) {

		// Entries are only added here, so the static dictionary keeps one Pointer per URL.
		if (! _cache.ContainsKey (url)) {
			_cache [url] = new Pointer (url);
		}

		return _cache [url];
	}

	private void Start() {
		
		if(defaultUrl!=null && defaultUrl.Length>0)
		{
			spriteUrl = defaultUrl;
		}
	}

	public int spriteDepth {
		set {
			showSpriteAt.depth = value;
		}
	}

    public string spriteUrl {
        get {
            return _url;
        }
        set {
            // Setting the current URL again does nothing.
            if (_url != value) {
                _url = value;

                Pointer pointer = getUrlPointer(_url);
                if (putInCache) {
                    pointer.putToCache();
                }
                pointer.retain(
                    delegate {
                        // Skips applying the sprite if spriteUrl changed before the download
                        // finished, but still releases the pointer.
                        if (_url == value && pointer.sprite != null && showSpriteAt != null)
                        {
                            showSpriteAt.sprite2D = pointer.sprite;
                            if (button != null)
                            {
                                button.normalSprite2D = pointer.sprite;
                            }
                        }
                        pointer.release();
                    }
                );
            }
        }
    }

	static public void preloadImage(string url) {

		Pointer pointer = getUrlPointer (url);
		pointer.putToCache ();
		// Retaining and then releasing starts the download, and putToCache keeps the result after
		// the count falls back to zero.
		pointer.retain (delegate() {

			pointer.release();
		});
	}
}
