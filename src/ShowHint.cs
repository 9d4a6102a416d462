/*
 * Plays a hint. Tiles in the hint's detonate list wobble by rotation and pulse in scale, the tile
 * at the hint's swipe point nudges toward its target and back, and a sound plays if requested.
 */
using UnityEngine;


public class ShowHint
{
	private BasicAnimation animation;
	private UTweenManager tween;
	private GameMove hint;
	private bool playSound;

	public ShowHint (BasicAnimation animation, GameMove hint, bool play_sound)
	{
		this.animation = animation;
		tween = this.animation.tween;
		this.hint = hint;
		this.playSound = play_sound;
	}

	public void show ()
	{
		foreach (Point p in hint.detonate) 
		{
			detonateFruit(p);
		}
		
		mainFruit(hint.swipe, hint.to);
		
		if (playSound)
		{
			SoundManager.playEffect(animation.soundSwipeHint);
		}
	}
	
	void mainFruit(Point from, Point to)
	{
		TableSprite tableSprite = animation.getTableSpriteByPoint(from);
		
		if(tableSprite != null)
		{
			
			int delta_x = to.x - from.x;
			int delta_y = to.y - from.y;
			
			// The grid step is rotated by the animation's orientation before it is turned into
			// pixels.
			Vector2 delta = animation.direction_rotateAnchorPoint(new Point(delta_x,delta_y));
			
			float move_coef = 0.15f;
			int cell_size = animation.cell_size;
			
			// For example, a cell_size of 100 and a delta of (1,0) move the tile 15 pixels, which
			// is 15% of a cell.
			float move_x = cell_size * delta.x * move_coef;
			float move_y = cell_size * delta.y * move_coef;
			

			Vector2 origin = animation.pointToPoint(from);
			Vector2 part1 = origin;
			// Y is subtracted while x is added, so a positive grid step on y moves the sprite down
			// in local space.
			Vector2 part2 = new Vector2(origin.x + move_x, origin.y - move_y);
			
			UTweenAction action1 = UTweenAction.MoveTo(0.2f,part2);
			UTweenAction action2 = UTweenAction.MoveTo(0.2f,part1);
			
			// Each out-and-back takes 0.4 s, and with four repeats the nudge lasts 1.6 s.
			UTweenAction action = UTweenAction.Repeat(action1.then(action2), 4);
			
			
			// The nudge starts only when the node has no actions queued, so a sprite that is
			// already animating is left alone.
			if(tableSprite.node._actions.Count == 0)
				tween.runAction(tableSprite.node, action, 0);
		}
	}
	
	void detonateFruit(Point p)
	{
		TableSprite table_sprite = animation.getTableSpriteByPoint(p);
		if(table_sprite != null)
		{
			// One wobble turns to -7, then 7, then back to 0 in 0.32 s; three repeats take about
			// 0.96 s.
			tween.runAction(table_sprite.node, UTweenAction.Repeat(
				UTweenAction.RotateTo(0.08f, -7).then(UTweenAction.RotateTo(0.16f, 7)).then(UTweenAction.RotateTo(0.08f, 0)),3), 0);
			
			runScaleAnimation(table_sprite, 1.05f);
		}
	}
	
	private void runScaleAnimation(TableSprite ft, float coef)
	{
		// The pulse is relative to fruits_scale and always returns to it; 1.05 means 5% larger,
		// and two pulses take 0.6 s.
		float scale = animation.fruits_scale;
		tween.runAction(ft.node, UTweenAction.Repeat(
			UTweenAction.ScaleTo(0.15f, scale * coef).then(UTweenAction.ScaleTo(0.15f, scale)), 2), 0);	
	}
}
