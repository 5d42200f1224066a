using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// One modal card at a time over a dim backdrop; tapping the backdrop closes it.
    /// The caller supplies the card content.
    /// </summary>
    public sealed class DialogHost
    {
        private readonly VisualElement _layer;
        private VisualElement _backdrop;

        public DialogHost(VisualElement layer)
        {
            _layer = layer;
        }

        public void Show(VisualElement card)
        {
            // Showing a card replaces any open card, so only one is ever shown at a time.
            Close();
            _backdrop = new VisualElement { name = "dialog-backdrop" };
            _backdrop.AddToClassList("cf-dialog-backdrop");
            _backdrop.RegisterCallback<PointerDownEvent>(_ => Close(), TrickleDown.NoTrickleDown);
            // Stops the press on the card from bubbling up to the backdrop, which would close the
            // dialog.
            card.RegisterCallback<PointerDownEvent>(evt => evt.StopPropagation(), TrickleDown.NoTrickleDown);
            _backdrop.Add(card);
            _layer.Add(_backdrop);
        }

        public void Close()
        {
            _backdrop?.RemoveFromHierarchy();
            _backdrop = null;
        }
    }
}
