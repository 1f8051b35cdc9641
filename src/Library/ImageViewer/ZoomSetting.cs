/*
 * Holds an image viewer's zoom choice as a method plus a factor, and turns it into display text in
 * the current language.
 */
using System;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Library.ImageViewer
{
    public class ZoomSetting
    {
        public ZoomMethod Method;
        public double Factor;

        /// <summary>
        /// Leaves Method at its enum default and Factor at 0.
        /// </summary>
        public ZoomSetting()
        {
        }

        public ZoomSetting(ZoomMethod method)
        {
            this.Method = method;
            if (this.Method == ZoomMethod.ActualSize)
            {
                this.Factor = 100;
            }
        }

        public ZoomSetting(ZoomMethod method,double factor)
        {
            this.Method = method;
            this.Factor = factor;
            // ActualSize overrides any given factor, so (ActualSize, 250) ends with Factor 100.
            if (this.Method == ZoomMethod.ActualSize)
            {
                this.Factor = 100;
            }
        }

        public override string ToString()
        {
            switch (this.Method)
            {
                case ZoomMethod.FitPage:
                    return LanguageService.GetString("W_Zoom_FitPage");
                case ZoomMethod.FitWidth:
                    return LanguageService.GetString("W_Zoom_FitWidth");
                case ZoomMethod.ActualSize:
                    return LanguageService.GetString("W_Zoom_ActualSize");
                case ZoomMethod.Manual:
                    // Only Manual shows the number, passing Factor into the localized pattern.
                    return String.Format(LanguageService.GetString("W_Zoom_InPercent"), this.Factor);
            }
            // Any other method value yields an empty string.
            return "";
        }
    }
}
