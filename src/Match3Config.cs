/*
 * Sets up the match-three rules: it registers the goal texts first, limits the standard
 * combinations to colors 1 to 6, then adds each board feature to the shared FeatureManager in a
 * fixed sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3Config {
	public static void init() {
		TaskTypesConfig.registerTaskTypes();
		
		// Assigns a new list, so any earlier set of allowed colors is replaced.
		StandartCombinations.allowedColors = new List<int>() {1, 2, 3, 4, 5, 6};
		
		// Each feature is a new instance passed to the manager once. Paired pieces such as the
		// portal in and out, or a layer and its item, are added as separate features.
		FeatureManager manager = FeatureManager.Instance;
		manager.addFeature(new CoreShuffleMatch3());
		manager.addFeature(new StandartCombinations());
		manager.addFeature(new BetonFeature());
		manager.addFeature(new JellyFeature());
		manager.addFeature(new GrateFeature());
		manager.addFeature(new ShellFeature());
		manager.addFeature(new BlackShellFeature());
		manager.addFeature(new GumFeature());
		manager.addFeature(new ChocolateFeature());
		manager.addFeature(new ChocolateMakerFeature());
		manager.addFeature(new FindUnderLayerFeature());
		manager.addFeature(new FindUnderFeature());
		manager.addFeature(new SpiralFeature());
		manager.addFeature(new Collect1Feature());
		manager.addFeature(new Collect2Feature());
		manager.addFeature(new MoveDownLayerFeature());
		manager.addFeature(new MoveDown1Feature());
		manager.addFeature(new MoveDown2Feature());
		manager.addFeature(new MysteryCellFeature());
		manager.addFeature(new PositiveFlyingFeature());
		manager.addFeature(new NegativeFlyingFeature());
		manager.addFeature(new HoneyFeature());
		manager.addFeature(new BeeHoneyFeature());
		manager.addFeature(new FruitCreator5Feature());
		manager.addFeature(new RockFeature());
		manager.addFeature(new PortalInFeature());
		manager.addFeature(new PortalOutFeature());
		manager.addFeature(new MultiCakeFeature());
		manager.addFeature(new FruitCreator2Feature());
		manager.addFeature(new PlateFeature());
		manager.addFeature(new FruitCreator6Feature());
		manager.addFeature(new FindUnderBigCoverLayerFeature());
		manager.addFeature(new FindUnderBigFeature());
	}
}
