/*
 * Delivers the current player's pending payments one at a time and shows a success popup for each
 * accepted one. The list is copied into a queue and the player's list is emptied before processing
 * starts. Each rejection or popup close pulls the next item, and an empty queue reports success.
 * As a mini-route it ignores the result and always continues the chain.
 */
#define LOG_OFF
using System.Collections.Generic;
using UnityEngine;

#region ProcessPendingPaymentsRoute
public class ProcessPendingPaymentsRoute
{
    GameScene _scene;
    CallbackSuccess _last_callback;
    Queue<PendingPayment> _pending_payments;

    public ProcessPendingPaymentsRoute(GameScene scene)
    {
        _scene = scene;
    }

    /// <summary>
    /// Only one run at a time: while a callback is stored, a new call gets false at once.
    /// </summary>
    public void startProcessPendingPaymentsRoute(CallbackSuccess callback)
    {
        if (_last_callback != null)
        {
            callback(false);
            return;
        }

        _last_callback = callback;

        Player player = Api.Instance.currentPlayer;
        // Copy then clear, so payments added during this run wait for the next run.
        _pending_payments = new Queue<PendingPayment>(player.pendingPayments);
        player.pendingPayments = new List<PendingPayment>();
        processNextPendingPayment();
    }

    void processNextPendingPayment()
    {
        if(_pending_payments.Count == 0)
        {
            success();
            return;
        }

        PendingPayment payment_info = _pending_payments.Dequeue();
        acceptPayment(payment_info);
    }

    void acceptPayment(PendingPayment payment_info)
    {
        _scene.loading.show();
        ApiPayments.Instance.acceptPaymentId(payment_info, (bool success) =>
        {
            _scene.loading.hide();
            if (success)
            {
                showResultWindow(payment_info);
            }
            else
            {
                // A payment the server does not accept is skipped and not put back in the player's
                // list.
                processNextPendingPayment();
            }
        });
    }

    void showResultWindow(PendingPayment payment_info)
    {
        PaymentConfirmationInfo confirmationInfo = PaymentsManager.Instance.getConfirmationInfo(payment_info.productId);

        // With no confirmation data, no popup is shown and the next payment starts.
        if (confirmationInfo == null)
        {
            Debug.LogError("No confirmation for purchase=" + payment_info.productId);
            processNextPendingPayment();
            return;
        }

        var param = new PurchasePopUp.Params();
        param.info = confirmationInfo;
        param.status = PurchasePopUp.Status.Success;

        PurchasePopUp.createPopUp(_scene, param, delegate(PurchasePopUp popup)
        {
            // Closing the popup or pressing continue both advance to the next payment.
            popup.signalOnClose.AddListener(processNextPendingPayment);
            popup.signalContinueClick.AddListener(processNextPendingPayment);
        });
    }

    void cancel()
    {
        callCallback(false);
    }

    void success()
    {
        callCallback(true);
    }

    void callCallback(bool success)
    {
        if(_last_callback != null)
        {
            _last_callback(success);
        }
        // Clearing the callback lets the next run start.
        _last_callback = null;
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // The result is ignored; even a call rejected because another run is active lets the chain
        // continue.
        scene.processPendingPaymentsRoute.startProcessPendingPaymentsRoute(delegate(bool success)
        {
            callback();
        });
    }
}
#endregion
