/*
 * Pairs a group number with the mercenary forms in it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MON_BOOK
{
    public class MonBookGroupData
    {
        public int groupNo;
        public List<DataFormMercenary> mers = new List<DataFormMercenary>();
    }
}
