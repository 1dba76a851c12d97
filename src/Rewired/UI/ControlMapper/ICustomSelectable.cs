/*
 * Declares extra settings a custom UI selectable exposes: sprite, color and animation trigger for
 * the disabled-but-highlighted state, and per-direction automatic navigation flags.
 */
namespace Rewired.UI.ControlMapper {
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.Serialization;

    /// <summary>
    /// Implementers must also handle the event system's cancel callback through ICancelHandler,
    /// alongside the CancelEvent UnityAction.
    /// </summary>
    public interface ICustomSelectable : ICancelHandler {

        Sprite disabledHighlightedSprite { get; set; }
        Color disabledHighlightedColor { get; set; }
        string disabledHighlightedTrigger { get; set; }

        bool autoNavUp { get; set; }
        bool autoNavDown { get; set; }
        bool autoNavLeft { get; set; }
        bool autoNavRight { get; set; }

        event UnityAction CancelEvent;
    }

}
