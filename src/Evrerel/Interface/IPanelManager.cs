/*
 * Lets a panel be passed to its manager to be closed.
 */
namespace Evrerel.Interface {
	public interface IPanelManager {
        void ClosePanel(Panel panel);
	}
}
