/*
 * Steps the SpriteRenderer through sprites at FPS frames per second and loops. If visibleInStates
 * is non-empty, it runs only in those states. Start disables the component for good when there are
 * no sprites or no renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapSpriteAnimation : MonoBehaviour {
	public int FPS = 12;
	public List<Sprite> sprites = new List<Sprite>();
	
	public List<string> visibleInStates = new List<string>();
	
	private SpriteRenderer ren;
	private float FPS_time;
	private float next_frame_time;
	private int frame = 0;
	
	private bool can_run = true;
	private bool animation_active = true;
	
	void Start () {
		// With FPS 12, each frame lasts 1/12 ≈ 0.083 s.
		FPS_time = 1.0f / FPS;
		next_frame_time = FPS_time;
		if (sprites.Count == 0) {
			can_run = false;
			enabled = false;
			return;
		}
		
		ren = GetComponent<SpriteRenderer>();
		if (ren == null) {
			can_run = false;
			enabled = false;
			return;
		}
		
		if (animation_active) {
			updateFrame();
		}
	}
	/// <summary>
	/// An empty list means every state is visible; once can_run is false, calls are ignored.
	/// </summary>
	public void setState(string id) {
		if (can_run) {
			if (visibleInStates.Count == 0 || visibleInStates.Contains(id)) {
				animation_active = true;
				enabled = true;
			} else {
				animation_active = false;
				enabled = false;
			}
		}
	}
	private void updateFrame() {
		Sprite new_spr = sprites[frame];
		// Wraps after the last sprite: with 4 sprites, frame goes 0,1,2,3,0.
		frame = (frame + 1) % sprites.Count;
		ren.sprite = new_spr;
	}
	
	void Update () {
		if (animation_active) {
			next_frame_time -= Time.deltaTime;
			// Shows at most one frame per Update and drops any leftover time.
			if (next_frame_time < 0) {
				updateFrame();
				next_frame_time = FPS_time;
			}
		}
	}
}
