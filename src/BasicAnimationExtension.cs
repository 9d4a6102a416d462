/*
 * Animation extension bound to a BasicAnimation. setAnimation casts the given animation and caches
 * its tween manager. The creator and color getters return null in this base class, and subclasses
 * can override them.
 */
using System.Collections.Generic;

public class BasicAnimationExtension : AnimationExtension
{
	public BasicAnimation parent;
	public UTweenManager tween;

	public override void setAnimation( AnimationInterface animation )
	{
		this.parent = animation as BasicAnimation;
		this.tween = this.parent.tween;
	}

	public virtual System.Collections.Generic.List<FruitSpriteCreator> getFruitCreators()
	{
		return null;
	}

	public virtual System.Collections.Generic.List<GetFruitColor> getFruitColors()
	{
		return null;
	}

	public virtual System.Collections.Generic.List<LayerTextureCreator> getLayerTexturesCreators()
	{
		return null;
	}

	public virtual System.Collections.Generic.List<MultiLayerTextureCreator> getMultiLayerTexturesCreators()
	{
		return null;
	}
}
