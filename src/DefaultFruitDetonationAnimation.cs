/*
 * Turns detonation state changes into sprite, particle and sound effects on the board, and
 * supplies the sprite, creation-sound and score-colour callbacks for the four standard fruit
 * types. registerStateListeners routes each Tag_Detonate change in the combination zone to
 * onDetonate, which picks a handler by the new state. Handlers fade or swap fruit sprites and
 * spawn short-lived particles that remove themselves when their tweens end. init must run before
 * any handler, since it loads fruitSprites and assigns the three static tags that let one tween on
 * a node be stopped without touching the others.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultFruitDetonationAnimation : BasicAnimationExtension {
  private const float SUPER_FRUIT_ANIMATION_SCALE = 3f;
  /// <summary>
  /// Used only as a factor on the stripe travel distance in startLineParticleSystem, not as a
  /// duration.
  /// </summary>
  private const float Particle_Duration = 0.6f;
  /// <summary>
  /// Tags group tween actions so they can be stopped selectively: CREATE marks the show scale-up,
  /// HIGHLIGHT the pulse, REMOVE the hide shrink. They are static, so every instance shares
  /// whatever init last wrote.
  /// </summary>
  private static int CREATE_TAG;
  private static int HIGHLIGHT_TAG = 0;
  private static int REMOVE_TAG;
  private FruitSprites fruitSprites;


  public DefaultFruitDetonationAnimation() {}

  /// <summary>
  /// fruitSprites is the FruitSprites prefab of the StandartCombinations extension; every sound and
  /// particle sprite below comes from it.
  /// </summary>
  public override void init() {
    HIGHLIGHT_TAG = DefaultFruitStates.DetonateSuperReplace;
    CREATE_TAG = DefaultFruitStates.DetonateNormal;
    REMOVE_TAG = DefaultFruitStates.DetonateBomb1;
    fruitSprites = parent.getExtensionPrefab<FruitSprites>("StandartCombinations");
  }

  private void detonateLine(StateChange state) {
    // A zero textureId means a splash with no fruit sprite behind it (Default_Lines passes 0 for
    // combo and booster crosses), so only the stripes play.
    if (state.textureId != 0) {
      detonateNormal(state);
    }
    Default_DetonateInfo info = state.argument as Default_DetonateInfo;
    int lineDirection = info.lineDirection;
    Point point = state.point;
    Vector2 center_pos = parent.pointToPoint(point);
    // Both fires all four stripes; each unit step is mapped through direction_rotateAnchorPoint
    // before it becomes a screen vector.
    if (lineDirection == StandartFruitLineDirection.Vertical || lineDirection == StandartFruitLineDirection.Both) {
      startLineParticleSystem(center_pos, parent.direction_rotateAnchorPoint(new Point(0,1)));
      startLineParticleSystem(center_pos, parent.direction_rotateAnchorPoint(new Point(0,-1)));
    }
    if (lineDirection == StandartFruitLineDirection.Horizontal || lineDirection == StandartFruitLineDirection.Both) {
      startLineParticleSystem(center_pos, parent.direction_rotateAnchorPoint(new Point(1,0)));
      startLineParticleSystem(center_pos, parent.direction_rotateAnchorPoint(new Point(-1,0)));
    }
    SoundManager.playEffectOnce(fruitSprites.Sound_DetonateStripes, 150);
  }

  private void startLineParticleSystem(Vector2 cell_position, Vector2 vector) {
    tween.delayTime(0.2f, delegate() {
      float duration = 0.9f;
      TableSprite ps = getLineStripeParticle(parent.textures_scale, duration);
      parent.placeParticle(cell_position, ps);

      int size = parent.cell_size;
      // Travel distance is cell_size * (width - 1) * 0.6; a 100-unit cell on a 9-wide table gives
      // 100 * 8 * 0.6 = 480 along the vector, covered in 0.9 while the particle fades over the
      // same 0.9, after the 0.2 start delay.
      float magnitude = size * (parent.table_info.width - 1) * Particle_Duration;
      Vector2 b = new Vector2(cell_position.x + vector.x * magnitude,
        cell_position.y + vector.y * magnitude);
      // Rightward stripes keep their rotation, leftward ones turn 180, and vertical ones turn
      // vector.y * 90, giving 90 or -90.
      if (vector.x != 0) {
        if (vector.x < 0)
          ps.node.setRotation(180);
      } else ps.node.setRotation(vector.y * 90);
      tween.runAction(ps.node, UTweenAction.MoveTo(duration, b));
    });
  }

  private void runHideAnimation(TableSprite ft) {
    if (ft == null) return;
    // Hide time is 0.72 * 0.41 = 0.2952; the shrink to 0.01 takes half of it (0.1476), the fade
    // takes all of it, and only the fade chain removes the node.
    float sprite_animation_time = (0.72f);
    float sprite_hide_time = sprite_animation_time * 0.41f;
    // Scale, pulse and alpha tweens are stopped first so a running show or highlight cannot
    // overwrite the shrink or fade.
    tween.stopAllActionsByField(ft.node, UTweenAction.Field.Scale);
    tween.stopAllActionsByTag(ft.node, HIGHLIGHT_TAG);
    tween.stopAllActionsByField(ft.node, UTweenAction.Field.AlphaWidget);
    tween.runAction(ft.node, UTweenAction.ScaleTo(sprite_hide_time * 0.5f, 0.01f), REMOVE_TAG);
    tween.runAction(ft.node, UTweenAction.FadeToWidget(sprite_hide_time, 0f).then(UTweenAction.RemoveFromParent()));
  }

  private void runShowAnimation(TableSprite ft) {
    float sprite_animation_time = (0.72f);
    float sprite_hide_time = sprite_animation_time * 0.41f;
    // Starts invisible at 0.01 scale and fades and grows to full over 0.2952; the scale-up carries
    // CREATE_TAG so higlightFruit can cancel it before pulsing.
    ft.node.setAlphaWidget(0f);
    ft.node.setScale(new Vector2(0.01f, 0.01f));
    tween.stopAllActionsByField(ft.node, UTweenAction.Field.Scale);

    tween.runAction(ft.node, UTweenAction.FadeToWidget(sprite_hide_time, 1f));
    tween.runAction(ft.node, UTweenAction.ScaleTo(sprite_hide_time, 1f), CREATE_TAG);
  }

  private void detonateNormal(StateChange state) {
    Point point = state.point;
    Vector2 cell_pos = parent.pointToPoint(point);
    Default_DetonateInfo info = state.argument as Default_DetonateInfo;
    int tag = state.textureId;

    // The sprite is released first and then looked up by the same id; when nothing is found the
    // sound and hide tween are skipped, but the flash particle is still placed.
    parent.releaseTableSprite(tag);
    TableSprite ft = parent.getTableSprite(tag);
    if (ft != null) {
      // A positive normalSoundId picks an entry of Sound_Pop; otherwise the parent picks a
      // detonation sound for this fruit, and a null clip plays nothing.
      if (info.normalSoundId > 0) {
        SoundManager.playEffectOnce(fruitSprites.Sound_Pop[info.normalSoundId], 350);
      } else {
        AudioClip ac = parent.getFruitSound(parent.soundsDetonation, ft.fruit);
        if (ac != null) SoundManager.playEffectOnce(ac, 350);
      }
      runHideAnimation(ft);
    }

    parent.placeParticle(cell_pos, getDetonateFruitFlashParticle(parent.textures_scale, UnityEngine.Color.white));

    // Default_BonusScore sets replacementFruit for PlaceBonusFruit; the new sprite is created at
    // the same cell while the old one is still hiding.
    if (info.replacementFruit != null) {
      replaceFruitAnimation(state, info);
    }
  }

  private void replaceFruitAnimation(StateChange state, Default_DetonateInfo info) {
    Fruit replace_fruit = info.replacementFruit;
    Point a = state.point;
    TableSprite ft = parent.createFruit(replace_fruit, a, DrawZone.Default);
    runShowAnimation(ft);
    AudioClip ac = parent.getFruitSound(parent.soundsCreation, ft.fruit);
    if (ac != null) SoundManager.playEffectOnce(ac, 200);
  }

  private void showBombCenterDetonation(Point p, float duration, int radius) {
    Vector2 cell_position = parent.pointToPoint(p);
    // A radius-r bomb covers a (2r+1)-cell square, so the particle is scaled to that many cells:
    // radius 1 gives 3, radius 2 gives 5.
    int diameter = radius * 2 + 1;
    parent.placeParticle(cell_position,
      getBombParticle(parent.textures_scale * diameter, duration));
    SoundManager.playEffectOnce(fruitSprites.Sound_DetonateBomb, 150);
  }

  private void showBombCenterDetonationState(StateChange change) {
    Default_DetonateInfo info = change.argument as Default_DetonateInfo;
    // durationTime is the DetonationTime Default_Bomb put into the state change, so the blast
    // particle lasts as long as that detonation stage.
    showBombCenterDetonation(change.point, change.durationTime, info.bombRadius);
  }

  private void detonateSuperReplace(StateChange state) {
    // Here the argument is a Fruit, not Default_DetonateInfo. With a replacement the old sprite
    // hides and a new one appears before highlighting; without one the existing sprite is
    // highlighted as it is.
    int old_tag = state.textureId;
    Point p = state.point;
    TableSprite ft = parent.getTableSprite(old_tag);
    Fruit replace_fruit = state.argument as Fruit;
    if (replace_fruit != null) {
      runHideAnimation(ft);
      parent.releaseTableSprite(old_tag);
      ft = parent.createFruit(replace_fruit, p, DrawZone.Default);
      runShowAnimation(ft);
    }
    higlightFruit(ft);
  }

  private void detonateSuperCenter(StateChange state) {
    int old_tag = state.textureId;
    // Released before lookup, as in detonateNormal; no sprite found means no animation at all.
    parent.releaseTableSprite(old_tag);
    TableSprite ft = parent.getTableSprite(old_tag);
    if (ft == null) return;
    // Target is the table middle in cell coordinates, e.g. 4.5, 4.5 for a 9 by 9 table, converted
    // to screen space.
    Vector2 p = new Vector2(parent.table_info.width, parent.table_info.height) * 0.5f;
    Vector2 p2 = parent.pointToPoint(p);
    float fruit_scale = SUPER_FRUIT_ANIMATION_SCALE * parent.fruits_scale;
    float detonation_time = 0.4f;
    float hide_time = 0.25f;
    // Position, pulse and scale tweens are cancelled so the flight and growth below own the node.
    tween.stopAllActionsByField(ft.node, UTweenAction.Field.Position);
    tween.stopAllActionsByTag(ft.node, HIGHLIGHT_TAG);
    tween.stopAllActionsByField(ft.node, UTweenAction.Field.Scale);
    tween.runAction(ft.node, UTweenAction.MoveTo(
      detonation_time * 0.85f, p2));
    SoundManager.playEffect(fruitSprites.Sound_DetonateSpecial_Appear);
    // Sequence: fly to the center while growing to 3x fruit scale in 0.34, hold 0.06, play the
    // explode sound, shrink to 0 with EaseInBack over 0.25, then remove; 0.65 in total.
    tween.runAction(ft.node, UTweenAction.ScaleTo(detonation_time * 0.85f, fruit_scale)
        .then(UTweenAction.DelayTime(detonation_time * 0.15f))
        .then(UTweenAction.CallFunc(delegate {
          SoundManager.playEffect(fruitSprites.Sound_DetonateSpecial_Explode);
        }))
        .then(UTweenAction.Ease(Easing.EaseInBack, UTweenAction.ScaleTo(hide_time, 0f)))
        .then(UTweenAction.RemoveFromParent())
      );
  }

  private void higlightFruit(TableSprite ft) {
    if (ft == null) return;
    // Pulses between 1.2 and 1 scale, 0.3 per half, forever; both halves and the repeat carry
    // HIGHLIGHT_TAG, which runHideAnimation and detonateSuperCenter stop.
    UTweenAction action_up = UTweenAction.ScaleTo(0.3f, 1.2f);
    action_up.tag = HIGHLIGHT_TAG;
    UTweenAction action_down = UTweenAction.ScaleTo(0.3f, 1f);
    action_down.tag = HIGHLIGHT_TAG;
    // Cancelling CREATE_TAG stops a pending show scale-up from competing with the pulse, and
    // cancelling the old pulse keeps a second call from stacking two.
    tween.stopAllActionsByTag(ft.node, CREATE_TAG);
    tween.stopAllActionsByTag(ft.node, HIGHLIGHT_TAG);
    tween.runAction(ft.node, UTweenAction.RepeatForever(action_up.then(action_down)), HIGHLIGHT_TAG);
  }

  private void higlightFruitState(StateChange state) {
    TableSprite ft = parent.getTableSprite(state.textureId);
    higlightFruit(ft);
  }

  private void detonateBomb1(StateChange change) {
    // First bomb stage: the bomb stays on the board pulsing while its blast plays; detonateBomb2
    // is the stage that removes the sprite, and Default_Bomb chooses between them.
    higlightFruitState(change);
    showBombCenterDetonationState(change);
  }

  private void detonateBomb2(StateChange change) {
    showBombCenterDetonationState(change);
    detonateNormal(change);
  }

  private void placeBonusFruit(StateChange change) {
    // Each bonus fruit costs one move here, when its animation runs; Default_BonusScore caps
    // placements at the remaining moves.
    parent.game_status.subtractMoves(1);
    detonateNormal(change);
  }

  /// <summary>
  /// States not listed here are ignored.
  /// </summary>
  private void onDetonate(StateChange change) {
    int newState = change.newState;
    if (newState == DefaultFruitStates.DetonateNormal) {
      detonateNormal(change);
    } else if (newState == DefaultFruitStates.DetonateLine) {
      detonateLine(change);
    } else if (newState == DefaultFruitStates.DetonateBomb1) {
      detonateBomb1(change);
    } else if (newState == DefaultFruitStates.DetonateBomb2) {
      detonateBomb2(change);
    } else if (newState == DefaultFruitStates.DetonateSuperCenter) {
      detonateSuperCenter(change);
    } else if (newState == DefaultFruitStates.DetonateSuperReplace) {
      detonateSuperReplace(change);
    } else if (newState == DefaultFruitStates.PlaceBonusFruit) {
      placeBonusFruit(change);
    }
  }

  public override void registerStateListeners(StateRouter router) {
    router.registerNewStateListener(StandartCombinations.StateZone,
      DefaultFruitStates.Tag_Detonate,
      new StateListener(onDetonate));
  }

  private AudioClip getCreateFruitSound(Fruit fruit) {
    if (fruit.type == StandartFruitType.Line)
      return fruitSprites.Sound_CreateStripes;
    if (fruit.type == StandartFruitType.Bomb)
      return fruitSprites.Sound_CreateBomb;
    if (fruit.type == StandartFruitType.Super)
      return fruitSprites.Sound_CreateSpecial;
    return null;
  }

  public TableSprite createFruit(Fruit fruit, Point p, DrawZone zone) {
    // Handles only the four standard types and returns null for any other.
    if (fruit.type == StandartFruitType.Normal
     || fruit.type == StandartFruitType.Line
     || fruit.type == StandartFruitType.Bomb
     || fruit.type == StandartFruitType.Super) {
      // Super fruits draw at priority 500 instead of the fruit layer.
      int priority = BasicAnimation.ZOrder.FruitLayer;
      if (fruit.type == StandartFruitType.Super) {
        priority = 500;
      }
      // The stored direction is saved so it can be put back right after the sprite lookup; the
      // swap below affects only which sprite is chosen, and Both is left unchanged.
      int currentDirection = fruit.lineDirection;
      if (fruit.type == StandartFruitType.Line && parent.table_info.direction_horizontal) {
        //changing direction to the opposite to support horizontal layout
        if (fruit.lineDirection == StandartFruitLineDirection.Horizontal)
          fruit.lineDirection = StandartFruitLineDirection.Vertical;
        else if (fruit.lineDirection == StandartFruitLineDirection.Vertical)
          fruit.lineDirection = StandartFruitLineDirection.Horizontal;
      }
      Sprite fruit_sprite = fruitSprites.getFruitSprite(fruit);
      fruit.lineDirection = currentDirection;
      return parent.createFruitTexture(fruit_sprite, p, fruit, priority, zone);
    }
    return null;
  }

  public TableSprite getDetonateFruitFlashParticle(float textures_scale, Color color, float scale = 0.7f) {
		TableSprite flash_down = parent.createSpriteOptimised(fruitSprites.ParticleBlink,
			DrawZone.FruitZone, 250);
		// textures_scale cancels, so the start scale is 0.45 * scale, 0.315 at the default 0.7;
		// the widget is cell_size * textures_scale * scale * 1.5, e.g. 100 * 1 * 0.7 * 1.5 = 105,
		// and it grows to 1 while fading out over 0.3, then removes itself.
		float target_scale = (textures_scale * 0.3f) / (textures_scale) * scale * 1.5f;
		flash_down.node.setScale(new Vector2(target_scale, target_scale));
		flash_down.sprite.width = Mathf.RoundToInt(parent.cell_size * textures_scale * scale * 1.5f);
		flash_down.sprite.height = Mathf.RoundToInt(parent.cell_size * textures_scale * scale * 1.5f);
    flash_down.sprite.color = color;

		UTweenManager manager = parent.tween;
		manager.runAction(flash_down.node, UTweenAction.ScaleTo(0.3f, 1f));
		manager.runAction(flash_down.node, UTweenAction.FadeToWidget(0.3f, 0f)
      .then(UTweenAction.RemoveFromParent()));

    return flash_down;
  }

  public TableSprite getBombParticle(float textures_scale, float duration) {
    TableSprite ps = parent.createSpriteOptimised(fruitSprites.ParticleBomb,
			DrawZone.FruitZone, 250);
    // Starts at zero scale; textures_scale already includes the blast diameter. Over duration it
    // grows to 1 and spins 700 degrees with ease-in, stays opaque for the first 70% and fades in
    // the last 30% before removal.
    float target_scale = 0f;
		ps.node.setScale(new Vector2(target_scale, target_scale));
    ps.sprite.width = Mathf.RoundToInt(parent.cell_size * textures_scale);
    ps.sprite.height = Mathf.RoundToInt(parent.cell_size * textures_scale);

    UTweenManager manager = parent.tween;
    manager.runAction(ps.node, UTweenAction.ScaleTo(duration, 1f));
		manager.runAction(ps.node, UTweenAction.DelayTime(duration*0.7f)
        .then(UTweenAction.FadeToWidget(duration*0.3f, 0f))
		    .then(UTweenAction.RemoveFromParent()));
    manager.runAction(ps.node, UTweenAction.Ease(Easing.EaseIn, UTweenAction.RotateBy(duration, 700)));
    return ps;
  }

  public TableSprite getLineStripeParticle(float textures_scale, float duration) {
    TableSprite ps = parent.createSpriteOptimised(fruitSprites.ParticleFire,
			DrawZone.FruitZone, 250);
    UnityEngine.Sprite sprite = ps.sprite.sprite2D;
    // Height is one cell; width keeps the source sprite's aspect, e.g. a 64 by 32 rect at height
    // 100 gives 200. Free aspect mode stops the widget from recomputing one side from the other.
    float sprite_height = parent.cell_size * textures_scale;
    float sprite_width = sprite_height / sprite.rect.height * sprite.rect.width;
    ps.sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
    ps.sprite.height = Mathf.RoundToInt(sprite_height);
    ps.sprite.width = Mathf.RoundToInt(sprite_width);

    float target_scale = 0f;
		// Only x starts at zero, so the stripe stretches along its length in 30% of duration while
		// fading over the whole duration, then removes itself.
		ps.node.setScale(new Vector2(target_scale, 1f));
    UTweenManager manager = parent.tween;
    manager.runAction(ps.node, UTweenAction.ScaleTo(duration * 0.3f, 1f));
		manager.runAction(ps.node, UTweenAction.FadeToWidget(duration, 0f)
		    .then(UTweenAction.RemoveFromParent())
      );
    return ps;
  }

  public ScoreColor getFruitColor(Fruit fruit) {
    if (fruit.type == StandartFruitType.Normal
     || fruit.type == StandartFruitType.Line
     || fruit.type == StandartFruitType.Bomb
     || fruit.type == StandartFruitType.Super) {
      return fruitSprites.getFruitColor(fruit);
    }
    return null;
  }

   /// <summary>
   /// Each getter returns a one-element list wrapping this class's method as the delegate the
   /// parent collects.
   /// </summary>
   public override List<FruitSound> getCreateFruitSounds() {
    List<FruitSound> a = new List<FruitSound>();
    a.Add(new FruitSound(getCreateFruitSound));
    return a;
  }

  public override List<FruitSpriteCreator> getFruitCreators() {
    List<FruitSpriteCreator> a = new List<FruitSpriteCreator>();
    a.Add(new FruitSpriteCreator(createFruit));
    return a;
  }

  public override List<GetFruitColor> getFruitColors() {
    List<GetFruitColor> a = new List<GetFruitColor>();
    a.Add(new GetFruitColor(getFruitColor));
    return a;
  }
}
