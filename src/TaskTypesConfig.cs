/*
 * Registers one AimInfo per goal type with the shared FeatureManager. Each one carries a type key,
 * a goal text, a completion text, a few-left text, a text with a {count} placeholder and a numeric
 * value. Orders and Boss use their own registration calls; every other key goes through
 * registerTaskType.
 */
using UnityEngine;

public class TaskTypesConfig {
	/// <summary>
	/// Returns its argument unchanged, so every text is stored exactly as written.
	/// </summary>
	static string _(string s) { return s; }
	
	public static void registerTaskTypes() {
		FeatureManager manager = FeatureManager.Instance;
		
		manager.registerOrdersTaskInfo(AimInfo.create(
			"Orders",
			_("You should complete all orders"),
			_("You have completed all orders!"),
			_("You only have to finish few orders"),
			_("You only have to finish {count} orders"),
			1
		));
		
		// Boss passes the same sentence for the few-left and count texts, and neither holds a
		// {count} placeholder.
		manager.registerBossTaskInfo(AimInfo.create(
				"Boss",
				_("You should take back the keys from the monkey"),
				_("The monkey has run away!"),
				_("The monkey has almost lost his power!"),
				_("The monkey has almost lost his power!"),
				1
		));

		// The last argument varies per goal, from 1 here up to 10 for the ball goals, and is
		// passed to AimInfo.create as given.
		manager.registerTaskType(AimInfo.create(
			"AimFruits",
			_("Collect all the fruits"),
			_("You collected all the fruits!"),
			_("You need only a few more fruits"),
			_("You need only {count} more fruits"),
			1
		));

		manager.registerTaskType(AimInfo.create(
			"Jelly",
			_("Collect all the jams for the bear"),
			_("You collected all the jars of jam!"),
			_("You only have to collect some jars of jam"),
			_("You only have to collect {count} jars of jam"),
			3
		));

		manager.registerTaskType(AimInfo.create(
			"Honey",
			_("Collect all the honey"),
			_("You collected all the honey"),
			_("You need only a little honey"),
			_("You need only {count} pieces of the honey"),
			4
		));

		// 1.5f shows that the last value can be fractional, not only a whole number.
		manager.registerTaskType(AimInfo.create(
			"Collect1",
			_("Collect all the cakes"),
			_("You collected all the cakes!"),
			_("You need only a few more cakes"),
			_("You need only {count} more cakes"),
			1.5f
		));

		manager.registerTaskType(AimInfo.create(
			"Collect2",
			_("Collect all the pudding"),
			_("You collected all the pudding!"),
			_("You need only a few more pudding"),
			_("You need only {count} more pudding"),
			1.5f
		));

		// The two ball goals both use 10, the highest value in this list.
		manager.registerTaskType(AimInfo.create(
			"MoveDown1",
			_("Give balls to the behemoth"),
			_("You collected all the balls to the behemoth!"),
			_("The behemoth need only a few more balls"),
			_("The behemoths need only {count} more balls"),
			10
		));

		manager.registerTaskType(AimInfo.create(
			"MoveDown2",
			_("Give balls to the animals"),
			_("All animals have balls!"),
			_("You have only a few animals without balls."),
			_("You have only {count} animals without balls."),
			10
		));

		manager.registerTaskType(AimInfo.create(
			"FindUnder",
			_("Find baby pandas inside the bamboo bushes!"),
			_("You found all pandas!"),
			_("You only have to find a few more pandas"),
			_("You only have to find {count} pandas"),
			4
		));

		manager.registerTaskType(AimInfo.create(
			"Chocolate",
			_("Remove all pieces of the chocolate"),
			_("You removed all pieces of the chocolate!"),
			_("You only have some pieces of the chocolate left"),
			_("You only have {count} pieces of the chocolate left"),
			2
		));

		manager.registerTaskType(AimInfo.create(
			"Shell",
			_("Collect all the ice chunks with the fish"),
			_("You collected all the ice chunks with the fish!"),
			_("You need only a few more ice chunks"),
			_("You need only {count} more ice chunks"),
			2
		));
		
		manager.registerTaskType(AimInfo.create(
			"BlackShell",
			_("Collect all the fireworks"),
			_("You collected all the fireworks!"),
			_("You only have to collect some fireworks"),
			_("You only have to collect {count} fireworks"),
			8
		));

		// Registered last; each key here appears only once, so each goal type has a single entry.
		manager.registerTaskType(AimInfo.create(
			"FindUnderBig",
			_("Find baby rabbits!"),
			_("You found all rabbits!"),
			_("You only have to find a few more rabbits"),
			_("You only have to find {count} rabbits"),
			7
		));
	}
}
