/*
 * Purchase outcomes; the zero default is VALIDATION_FAILED, not OK.
 */
namespace com.torvinex.wolf.commands
{
	public enum PurchaseResult
	{
		VALIDATION_FAILED = 0,
		OK = 1,
		INVALID_PURCHASE_RECEIPT_REQUIRED_TO_BE_NEWER = 2,
		message_send_error = 3
	}
}
