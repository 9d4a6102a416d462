/*
 * Talks to the server about purchases. getPaymentId obtains server payment ids for store products;
 * isTransactionFinished verifies a completed store transaction and reports its status;
 * acceptPaymentId accepts a pending payment. Inner products are only queued as pending actions.
 * init registers restoreProduct with PaymentsManager, which repeats the id-then-verify sequence
 * for pending store results and only logs the outcome.
 */
using UnityEngine;

public class ApiPayments
{
	private static ApiPayments _instance = null;

	public enum TransactionStatus
	{
		Unknown,
		Success,
		Failed,
		Processing,
		AlreadyPurchased
	}
	public delegate void CallbackPaymentId (bool success, PaymentId payment_id);
	public delegate void CallbackTransactionStatus (bool success, TransactionStatus status);

	public class PaymentId: JSONSupport
	{
		public string longId;
		public string shortId;

		public override void fromJSON(JSONObject obj)
		{
			longId = obj.getString("paymentId");
			shortId = obj.getString("shortPaymentId");
		}
	}

	public void performInnerPayment(InnerProduct product)
	{
		BuyInnerProductAction act = new BuyInnerProductAction ();
		act.product = product;
		ApiPendingActions.Instance.addAction(act);
	}

	public void getPaymentId(InAppProduct product, CallbackPaymentId callback)
	{
		JSONObject request = JSONObject.createEmpty();
		Api.Instance.apiAuthRequest ("/play/eco/product/" + product.id + "/payment_id/", request, delegate(bool success, JSONType json) {
			if(!success)
			{
				callback(false, null);
				return;
			}
			JSONObject obj = json.toObject();
			callback(true, JSONObject.read<PaymentId>(obj));
		}, false);

	}

	public void isTransactionFinished(PaymentsManager.PaymentResult payment_result, CallbackTransactionStatus callback)
	{
		JSONObject request = JSONObject.createEmpty();
		request.set("paymentId", payment_result.paymentId);
		request.set("transactionId", payment_result.transactionId);
		Api.Instance.apiAuthRequest ("/play/eco/check_transaction/", request, delegate(bool success, JSONType json) {
			if(!success)
			{
				// A failed request is reported as success with Processing, meaning the outcome is
				// still unknown. In that case confirmProduct and the revenue log are skipped.
				callback(true, TransactionStatus.Processing);
				return;
			}

			JSONObject obj = json.toObject();
			bool trans_status = obj.getBool("success");
			bool already = obj.getBool("alreadyPurchased");
			Api.Instance.updatePlayerFromResponse(obj);

			// alreadyPurchased outranks the success flag, and the player is updated before the
			// callback.
			if(already)
			{
				callback(true, TransactionStatus.AlreadyPurchased);
			}
			else
			{
				if(trans_status)
				{
					callback(true, TransactionStatus.Success);
				}
				else
				{
					callback(true, TransactionStatus.Failed);
				}
			}

			// This runs after every server answer, whatever status was reported.
			PaymentsManager.Instance.confirmProduct(payment_result);

			// Logging depends on the success flag alone, so an answer with both flags set is
			// reported as AlreadyPurchased and still logged.
			if(payment_result.product != null && trans_status)
			{
				Statistics2.logRealMoneyPayment(payment_result.transactionId, payment_result.product.id, payment_result.product.price, payment_result.category.ToString(), payment_result.storeProduct);
			}

		}, false);
	}

	public void acceptPaymentId(PendingPayment payment_info, CallbackSuccess callback)
	{
		JSONObject request = new JSONObject();
		request.set("paymentId", payment_info.paymentId);
		Api.Instance.apiAuthRequest ("/play/eco/accept_payment/", request, delegate(bool success, JSONType json) {
			JSONObject data = json.toObject();
			// The player update runs before the callback whether or not the request succeeded.
			Api.Instance.updatePlayerFromResponse(data);
			callback(success);
		}, false);
	}

	void restoreProduct(PaymentsManager.PaymentResult product)
	{
		getPaymentId(product.product, delegate(bool success, PaymentId payment_id) 
		{
			if(success)
			{
				// If no payment id is obtained, the product is left untouched and nothing is
				// checked.
				product.paymentId = payment_id.longId;
				isTransactionFinished(product, delegate(bool server_success, TransactionStatus status) {
					Debug.Log("Restore result=" + server_success + ", " + status.ToString());
				});
			}
		});
	}

	public void init()
	{
		PaymentsManager.Instance.setPendingCallback(restoreProduct);
	}

	public static ApiPayments Instance {
		get {
			if (_instance == null) {
				_instance = new ApiPayments ();
			}
			return _instance;
		}
	}
}
