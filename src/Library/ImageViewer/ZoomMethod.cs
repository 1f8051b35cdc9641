/*
 * Declares four zoom choices: manual, fit page, fit width and actual size.
 */
namespace PELDEBEX.Library.ImageViewer
{
	public enum ZoomMethod
	{
		Manual,
		FitPage,
		FitWidth,
		ActualSize
	}
}
