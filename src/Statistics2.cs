/*
 * Analytics front: the game reports its events here and Statistics2 passes them on to every
 * analytics provider added with addProvider. Providers are started by init, which runs once after
 * all of them are added. Calls may come before init (the player context is set on every log-in,
 * before the first init): the context is kept and handed to the providers when they start, and
 * other events before init are dropped. logLevelUp is sent only when the level really rises.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class Statistics2
{
	public class UserData
	{
		public string playerId;
		public int level;
		public int launch;
	}

	private static List<Statistics2Provider> _providers = new List<Statistics2Provider>();
	private static bool _inited = false;
	private static UserData _user = null;
	private static int _last_level = 0;

	public static void addProvider(Statistics2Provider provider)
	{
		_providers.Add(provider);
		if (_inited) {
			startProvider(provider);
		}
	}

	public static void init()
	{
		if (_inited) {
			return;
		}
		_inited = true;
		foreach (Statistics2Provider provider in _providers) {
			startProvider(provider);
		}
	}

	static void startProvider(Statistics2Provider provider)
	{
		provider.init();
		if (_user != null) {
			provider.setPlayerContext(_user);
		}
	}

	static List<Statistics2Provider> activeProviders
	{
		get {
			// A copy, so a provider added while an event is sent doesn't break the loop.
			if (!_inited) {
				return new List<Statistics2Provider>();
			}
			return new List<Statistics2Provider>(_providers);
		}
	}

	public static void setPlayerContext(UserData user)
	{
		_user = user;
		_last_level = user.level;
		foreach (Statistics2Provider provider in activeProviders) {
			provider.setPlayerContext(user);
		}
	}

	public static void logLevelUp(int level)
	{
		if (level <= _last_level) {
			return;
		}
		_last_level = level;
		if (_user != null) {
			_user.level = level;
		}
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logLevelUp(level);
		}
	}

	public static void logLevelWin(int level)
	{
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logLevelWin(level);
		}
	}

	public static void logLevelLose(int level)
	{
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logLevelLose(level);
		}
	}

	public static void logInnerMoneyPayment(string product_id, int quantity, int price, string currency, string category)
	{
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logInnerMoneyPayment(product_id, quantity, price, currency, category);
		}
	}

	public static void logRealMoneyPayment(string transaction_id, string product_id, InAppPrice price, string category, Product store_product)
	{
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logRealMoneyPayment(transaction_id, product_id, price, category, store_product);
		}
	}

	public static void logRealMoneyPaymentCancel(string product_id, InAppPrice price, string category)
	{
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logRealMoneyPaymentCancel(product_id, price, category);
		}
	}

	public static void logTutorialStart(string tutorial_id)
	{
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logTutorialStart(tutorial_id);
		}
	}

	public static void logTutorialFinish(string tutorial_id, TutorialState state)
	{
		foreach (Statistics2Provider provider in activeProviders) {
			provider.logTutorialFinish(tutorial_id, state);
		}
	}
}
