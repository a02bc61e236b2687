using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace BubbleBuster
{
	/// <summary>
	/// A board cell; an empty cell still carries a color but can never be selected.
	/// </summary>
	internal class Zelle
	{
		bool m_bIsEmpty;
		bool m_bIsSelected;
		public bool m_bZeigeRandLinks, m_bZeigeRandRechts, m_bZeigeRandOben, m_bZeigeRandUnten;
        Color m_Color;
		
		public Zelle(bool bIsEmpty, Color color)
        {
            m_bIsSelected = false;
			m_bIsEmpty = bIsEmpty;
            m_Color = color;
			// Every new cell starts with all four borders hidden.
			ZeigeRaender(false);
        }
		
		public void ZeigeRaender(bool bZeige)
		{
			m_bZeigeRandLinks = bZeige;
			m_bZeigeRandRechts = bZeige;
			m_bZeigeRandOben = bZeige;
			m_bZeigeRandUnten = bZeige;
		}
		
		public bool IsEmpty()
        {
            return m_bIsEmpty;
        }

        public Color GetColor()
        {
            return m_Color;
        }

        /**
         * Diese Methode legt fest ob der Block selektiert ist oder nicht.
         * Um genau zu sein legt sie fest ob der Block weggeschoben wird oder nicht.
         * 
         * @param bSelect Soll der 'vom Feld' Gelöscht werden.
         */
        public void Select(bool bSelect)
        {
            // Empty cells reject selection, so IsSelected stays false for them whatever is passed
            // in.
            if (m_bIsEmpty)
            {
                m_bIsSelected = false;
                return;
            }
            m_bIsSelected = bSelect;
        }

        /**
         * Diese Methode gibt zurück ob der Block selektiert ist oder nicht.
         * 
         * @return Ist der Block soll gelöscht wirde?
         */
        public bool IsSelected()
        {
            return m_bIsSelected;
        }
	}
}
