/*
 * Declares ATDataMaker, which adds no members and inherits everything from ATDataMaker_Line.
 */
using WELDAREL_ENUM;

namespace FENVALIO
{
	public class ATDataMaker :  ATDataMaker_Line
	{
	}
}
