/*
 * Strings for a command's visual element: a read-only key, title and image, plus a settable
 * description, tooltip, active image and disabled image.
 */
using System;

namespace JalsaLia.UI.Core.Util
{
    public interface ICommandVisualElement
    {
        String Key { get; }
        String Title { get; }
        String Description { get; set; }
        String ToolTip { get; set; }
        String ActiveImage { get; set; }
        String DisabledImage { get; set; }

        String Image { get; }
    } 
}
