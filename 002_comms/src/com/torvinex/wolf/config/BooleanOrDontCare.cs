/*
 * Three-way flag with aliases. DONT_CARE is 0, the enum default, so an unset field reads as
 * DONT_CARE.
 */
namespace com.torvinex.wolf.config
{
	public enum BooleanOrDontCare
	{
		DONT_CARE = 0,
		DontCare = DONT_CARE,
		WHATEVS = DONT_CARE,
		IDontCare = DONT_CARE,
		TRUE = 1,
		True = TRUE,
		TRUE_ = TRUE,
		PositiveTrue = TRUE,
		Yes = TRUE,
		yes = TRUE,
		FALSE = 2,
		False = FALSE,
		FALSE_ = FALSE,
		No = FALSE
	}
}
