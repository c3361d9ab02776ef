/*
 * Shows one entry of a string list as an upper-cased label framed by arrows, and steps through the
 * list in both directions, wrapping at either end. Previous and Next change the index through the
 * SelectedIndex setter, which redraws the label. They then raise their events, so listeners can
 * read the new index.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace IXVITOR.FR
{
    public class ButtonOption : MonoBehaviour
    {
        public Text TextObject;
        public string[] InitialValues;
        int _selectedIndex;
        string[] _values;
        public UnityEvent OnPrevious;
        public UnityEvent OnNext;

        public string[] Values
        {
            get
            {
                return _values;
            }
            set
            {
                _values = value;
                // Assigning a new list resets the index to the first entry but does not redraw.
                // The label changes on the next SelectedIndex assignment, Awake or Start.
                _selectedIndex = 0;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                Refresh();
            }
        }

        void Awake()
        {
            if (InitialValues.Length > 0)
            {
                _values = InitialValues;
            }
            Refresh();
        }

        // Use this for initialization
        void Start()
        {
            Refresh();
        }

        void Refresh()
        {
            string selectedValue = "???";
            if (Values != null && Values.Length > 0)
            {
                selectedValue = Values[SelectedIndex].ToUpper();
            }
            TextObject.text = string.Format("{0} {1} {2}", "◀ ", selectedValue, " ▶");
        }

        public void Previous()
        {
            // Wraps from the first entry to the last: with three values, index 0 becomes 2.
            SelectedIndex = SelectedIndex > 0 ? SelectedIndex - 1 : Values.Length - 1;
            Refresh();
            OnPrevious.Invoke();
        }

        public void Next()
        {
            SelectedIndex = SelectedIndex < Values.Length - 1 ? SelectedIndex + 1 : 0;
            Refresh();
            OnNext.Invoke();
        }
    }
}
