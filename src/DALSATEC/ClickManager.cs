/*
 * Keeps one lazily created ClickManager that remembers the single selected ISelectable and the
 * active BattlePlacement. After SetMain, every finished drag of the location panel copies the
 * centred child's group index into the location manager.
 */
namespace DALSATEC {
    public class ClickManager {

        public enum SELECT_TYPE {
            AVATAR_IN_LIST = 0,
            AVATAR_IN_LOCATION = 1,
            BLOCK = 2,    
        }

        private static ClickManager _this;

        private ISelectable _current;
        
        private BattlePlacement _main;

        private ClickManager() { }

        public static ClickManager Instance() {
            if (_this == null) {
                _this = new ClickManager();
            }

            return _this;
        }

        public void Format() {
            _current = null;
        }

        public ISelectable GetCurrent() {
            return _current;
        }

        public void SetSelector(ISelectable sel, bool closeCurrentSel = true) {
            // When closeCurrentSel is false, the old selection keeps its selected look. Format
            // likewise clears the reference without notifying the old selection.
            if (closeCurrentSel == true && _current != null) {
                _current.UnSelected();
            }
            _current = sel;
        }

        public void SetMain(BattlePlacement main) {
            _main = main;
            _main.locPanel.onDragFinished += this.LocPanelDragFinished;
        }

        private void LocPanelDragFinished() {
            _main.locManager.currentGorupIndex = _main.locCenter.GetCenterChild().GetComponent<LocGroupForm>().groupIndex;
        }
    }
}
