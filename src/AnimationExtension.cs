/*
 * Base class for view-side plug-ins; all hooks do nothing and both sound getters return null
 * unless a subclass overrides them.
 */
using System.Collections.Generic;

public class AnimationExtension
{
    public virtual void setAnimation(AnimationInterface animation) {}
    public virtual void init() {}
    public virtual void registerStateListeners(StateRouter router) {} 
    
    public virtual List<FruitSound> getDetonateFruitSounds() {

        return null;
    }

    public virtual List<FruitSound> getCreateFruitSounds() {

        return null;
    }
}
