/*
 * Recycles SmartPrefab wrappers. GetElementFromPool reuses an idle wrapper of the same generic
 * type under the same container, or creates one; it then enables the element and tracks it as
 * active. The release methods disable elements and move them back to the idle list.
 */
using System.Collections.Generic;
using System.Linq;

namespace iGUI
{
    public class SmartObjectPool
    {
        private List<SmartPrefab> m_elementPool = new List<SmartPrefab>();
        private List<SmartPrefab> m_activeElements = new List<SmartPrefab>();

        public SmartObjectPool()
        {
        }

        private SmartPrefab<T> CreateNewInstance<T>(iGUIContainer container) where T : SmartObjectBase
        {
            return SmartPrefab<T>.Create(container);
        }

        public SmartPrefab<T> GetElementFromPool<T>(iGUIContainer container) where T : SmartObjectBase
        {
            SmartPrefab<T> element = m_elementPool
                .OfType<SmartPrefab<T>>()
                // Cells in the pool are never deleted or moved, so this is not as
                // slow as can be seen from name.
                .FirstOrDefault(x => x.GuiElement.GetParentContainer() == container);
            if (element == null)
            {
                element = CreateNewInstance<T>(container);
                m_elementPool.Add(element);
            }

            element.GuiElement.setEnabled(true);
            m_activeElements.Add(element);
            // A newly created instance is added to the idle list and then removed from it, so both
            // paths end with the element only in the active list.
            m_elementPool.Remove(element);
            return element;
        }

        public void ReleaseAllElements()
        {
            foreach (SmartPrefab element in m_activeElements)
            {
                element.GuiElement.setEnabled(false);
            }
            m_elementPool.AddRange(m_activeElements);
            m_activeElements.Clear();
        }

        public void ReleaseElement(SmartPrefab element)
        {
            element.GuiElement.setEnabled(false);
            // An element that is not tracked as active is still disabled but is not added to the
            // idle list, so repeated releases never duplicate it.
            if (m_activeElements.Remove(element))
            {
                m_elementPool.Add(element);
            }
        }
    }
}
