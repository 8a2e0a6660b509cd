/*
 * Groups the LocationForm children of one placement group and hands each of them the group's index
 * and the BattlePlacement reference.
 */
namespace DALSATEC
{
    using UnityEngine;
    public class LocGroupForm : MonoBehaviour {
        public BattlePlacement main;
        
        [HideInInspector]
        private LocationForm[] _childs = new LocationForm[6];
        public int groupIndex = 0;

        public LocationForm readerLoc;

        public LocationForm[] childs {
            get {
                return _childs;
            }
        }
        
        private void Awake() {
            int index = 0;

            // Fills the six-entry array with active LocationForm children in transform order; any
            // unused entries stay null.
            foreach (Transform child in transform)
            {
                LocationForm tem = child.gameObject.GetComponent<LocationForm>();
                if (tem != null && tem.gameObject.activeSelf)
                {
                  
                    _childs[index] = tem;
                    tem.groupIndex = this.groupIndex;
                    index++;
                    tem.main = main;
                }
            }
        }
        
        
        
    }
}
