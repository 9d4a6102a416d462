/*
 * Base of the analytics providers behind Statistics2. Every event is a virtual method that does
 * nothing, so a provider overrides only the events its service records.
 */
using UnityEngine.Purchasing;

public abstract class Statistics2Provider
{
	public virtual void init() {}
	public virtual void setPlayerContext(Statistics2.UserData user) {}
	public virtual void logLevelUp(int level) {}
	public virtual void logLevelWin(int level) {}
	public virtual void logLevelLose(int level) {}
	public virtual void logInnerMoneyPayment(string product_id, int quantity, int price, string currency, string category) {}
	public virtual void logRealMoneyPayment(string transaction_id, string product_id, InAppPrice price, string category, Product store_product) {}
	public virtual void logRealMoneyPaymentCancel(string product_id, InAppPrice price, string category) {}
	public virtual void logTutorialStart(string tutorial_id) {}
	public virtual void logTutorialFinish(string tutorial_id, TutorialState state) {}
}
