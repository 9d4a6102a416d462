/*
 * Runs one in-app purchase, from the store request through server confirmation to a result popup.
 * startPaymentRoute blocks the scene and stores the callback, and makePurchase asks the store.
 * checkTransactionFinished then polls the server until the status is known or retries run out. The
 * cancel and success helpers end in callCallback, which reports the result, unblocks the scene and
 * clears the per-purchase state so another purchase may start.
 */
#define LOG_OFF
using UnityEngine;

public class PaymentRoute
{
    public class Params
    {
        public InAppProduct product;
        public PaymentCategory category;
    }

    /// <summary>
    /// Seconds between status polls.
    /// </summary>
    const float WAIT_INTERVAL = 1.5f;
    /// <summary>
    /// Polls continue while checkRepeated is at most 4: six checks and five waits (7.5 s) before
    /// the processing notice.
    /// </summary>
    const int WAIT_FAILED_CHECKS = 4;
    GameScene _scene;
    CallbackSuccess _last_callback;
    PaymentsManager.PaymentResult _payment_result;
    int checkRepeated = 0;
    Params _params;

    public PaymentRoute(GameScene scene)
    {
        _scene = scene;
    }

    /// <summary>
    /// A stored callback means a purchase is in progress, so a second request gets false at once
    /// and the running one is untouched.
    /// </summary>
    public void startPaymentRoute(Params route_params, CallbackSuccess callback)
    {
        if (_last_callback != null)
        {
            callback(false);
            return;
        }

        _last_callback = callback;
        _params = route_params;
        _scene.blockScene();
        makePurchase();
    }

    void makePurchase()
    {
        _scene.loading.show();

        PaymentsManager.Instance.buyProduct(_params.product, _params.category, (PaymentsManager.PaymentResult result) =>
        {
            _scene.loading.hide();

            if (result.canceled)
            {
                // A network failure shows an error popup; a user cancel is logged to statistics
                // and shows the failure popup.
                if (result.canceledNetworkError)
                {
                    showNetworkError();
                }
                else
                {
                    Statistics2.logRealMoneyPaymentCancel(_params.product.id,
                        _params.product.price, _params.category.ToString());
                    showResultWindow(false);
                }

                return;
            }

            _payment_result = result;
            checkTransactionFinished();
        });
    }

    void notifyTransactionProcessing()
    {
        // The popup's action ends the route as not successful.
        TransactionProcessingPopUp.create(_scene, cancel);
    }

    void checkTransactionFinished()
    {
        _scene.loading.show();

        ApiPayments.Instance.isTransactionFinished(_payment_result, (bool check_success, ApiPayments.TransactionStatus status) =>
        {
            _scene.loading.hide();

            // A failed request or an Unknown status falls through to the retry logic below.
            if (check_success && status != ApiPayments.TransactionStatus.Unknown)
            {
                if (status == ApiPayments.TransactionStatus.Failed)
                {
                    showResultWindow(false);
                }
                else if (status == ApiPayments.TransactionStatus.Processing)
                {
                    notifyTransactionProcessing();
                }
                else if (status == ApiPayments.TransactionStatus.AlreadyPurchased)
                {
                    showResultWindow(true);
                }
                else
                {
                    // Completed transactions are delivered through the pending-payments route,
                    // whose result decides between success and cancel.
                    _scene.processPendingPaymentsRoute.startProcessPendingPaymentsRoute((bool success) =>
                    {
                        if(success)
                        {
                            this.success();
                        }
                        else
                        {
                            cancel();
                        }
                    });
                }

                return;
            }

            // Trace: checks run with checkRepeated 0 through 4 and each schedules a retry; the
            // sixth check sees 5, which exceeds 4, and shows the notice.
            if (checkRepeated > WAIT_FAILED_CHECKS)
            {
                notifyTransactionProcessing();
                return;
            }

            checkRepeated += 1;
            _scene.loading.show();

            EachSecond.waitSeconds(WAIT_INTERVAL, () =>
            {
                _scene.loading.hide();
                checkTransactionFinished();
            });
        });
    }

    void showResultWindow(bool success)
    {
        PaymentConfirmationInfo confirmationInfo = PaymentsManager.Instance.getConfirmationInfo(_params.product);

        // With no confirmation data there is no popup, and the route finishes directly with the
        // given outcome.
        if (confirmationInfo == null)
        {
            Debug.LogError("No confirmation for purchase=" + _params.product.id);

            if (success)
            {
                this.success();
            }
            else
            {
                cancel();
            }
            return;
        }

        var param = new PurchasePopUp.Params();
        param.info = confirmationInfo;

        if (success)
        {
            param.status = PurchasePopUp.Status.Success;
        }
        else
        {
            param.status = PurchasePopUp.Status.Fail;
        }

        PurchasePopUp.createPopUp(_scene, param, delegate(PurchasePopUp popup)
        {
            // Close and continue both finish the route with the same outcome.
            if (success)
            {
                popup.signalOnClose.AddListener(this.success);
                popup.signalContinueClick.AddListener(this.success);
            }
            else
            {
                popup.signalOnClose.AddListener(cancel);
                popup.signalContinueClick.AddListener(cancel);
            }
        });
    }

    void showNetworkError()
    {
        NoInternetPopUp.createWithCancel(_scene, cancel);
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
        // Unblocks the scene that startPaymentRoute blocked.
        _scene.unblockScene();
        // Clearing the callback lets the next startPaymentRoute call proceed.
        _last_callback = null;
        _payment_result = null;
        _params = null;
        checkRepeated = 0;
    }
}
