using THB;

namespace PELDEBEX.Library.Image
{
    /// <summary>
    /// The one place that makes THB image objects and licenses THB views.
    /// </summary>
    public static class THBWrapper
    {
        public static THBImageEdit NewTHBImageEdit()
        {
            return new THBImageEdit();
        }

        public static void SetTHBViewLicense(THBView view)
        {
            // The THB stand-in in stubs/THB has no licensing, so there is no licence to apply here.
        }
    }
}
