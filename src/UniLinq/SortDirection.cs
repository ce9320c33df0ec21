/*
 * Gives the internal sort direction as either ascending or descending.
 */
namespace UniLinq
{
	internal enum SortDirection { Ascending, Descending }
}
