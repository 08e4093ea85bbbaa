using System;

namespace SponsorPay
{

    //
    // OfferWallResultHandler
    //
    // Delegate definition for handling the result of the "offerWallResult" event.
    //
    public delegate void OfferWallResultHandler (string message);


    //
    // ErrorHandler
    //
    // Delegate definition for handling generic SponsorPay errors.
    //
    public delegate void ErrorHandler (RequestError error);


    //
    // DeltaOfCoinsResponseReceivedHandler
    //
    // Delegate definition for handling a delta of coins response event.
    //
    public delegate void DeltaOfCoinsResponseReceivedHandler (double deltaOfCoins, string transactionId);


    //
    // NativeExceptionHandler
    //
    // Delegate definition for handling native exceptions thrown by the SponsorPay Native SDK.
    //
    public delegate void NativeExceptionHandler (string message);


    //
    // SuccessfulCurrencyResponseReceivedHandler
    //
    // Delegate definition for handling a successful virtual currency response event.
    //
    public delegate void SuccessfulCurrencyResponseReceivedHandler (SuccessfulCurrencyResponse response);


    //
    // BrandEngageRequestResponseReceivedHandler
    //
    // Delegate definition for handling a successful Brand Engage offers availability check
    //
    public delegate void BrandEngageRequestResponseReceivedHandler (bool offersAvailable);


    /// <summary>
    /// Error counterpart of BrandEngageRequestResponseReceivedHandler. It carries only a message
    /// string, not an availability flag.
    /// </summary>
    public delegate void BrandEngageRequestErrorReceivedHandler (string message);

    /// <summary>
    /// Receives the result as a plain string rather than a typed value.
    /// </summary>
    public delegate void BrandEngageResultHandler (string message);

    //
    // InterstitialStatusCloseHandler
    //
    // Delegate definition for handling the closing of an Interstitial dialog as reported by the
    // "interstitialStatus" event.
    //
    // The closeReason parameter can be one of the following:
    //  - "NoOffers"
    //  - "UserRedirected"
    //  - "UserCancelled"
    //
    public delegate void InterstitialStatusCloseHandler (string closeReason);


    /// <summary>
    /// Error counterpart of InterstitialStatusCloseHandler. It receives a free-form message, not
    /// one of the listed close reasons.
    /// </summary>
    public delegate void InterstitialStatusErrorHandler (string message);


    //
    // InterstitialRequestResponseReceivedHandler
    //
    // Delegate to handle InterstitialRequestResponseReceived events.
    //
    public delegate void InterstitialRequestResponseReceivedHandler (bool offersAvailable);


    /// <summary>
    /// Error counterpart of InterstitialRequestResponseReceivedHandler. It receives a message
    /// string instead of the offersAvailable flag.
    /// </summary>
    public delegate void InterstitialRequestErrorReceivedHandler (string message);
}
