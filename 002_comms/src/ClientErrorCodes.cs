/// <summary>
/// Error codes of the in-app purchase flow, sent with its error logs; they go on from the last of
/// ErrorCodes.
/// </summary>
public enum ClientErrorCodes
{
	IAP_SkuDetailsSerializeFailed = 93,
	IAP_NoPurchaseInProgress = 94,
	IAP_OnPurchaseFailedEvent = 95,
	IAP_SkuNotFound = 96,
	IAP_ValidationFailed = 97,
	IAP_OnRestoreFailed = 98,
}
