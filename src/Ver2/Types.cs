/*
 * Interfaces for change detection and for setting a stat panel's sort category.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ver2 {
	public interface IChangeDetect {
		bool IsChanged();
	}

	public interface IStatSortPanel {
		void SetCategory(ChampStatPanel.SortCategory category);
	}
}
