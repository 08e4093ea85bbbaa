/*
 * Acts as a sectioned list's data source: it gives section and item counts, header and item
 * controls with per-entry spacing, and destruction vetoes, and it receives clicks on entries and
 * beside them.
 */
using UnityEngine;
using Evrerel.Interface;

namespace Evrerel.Interface {
	public interface IListControl {
		int SectionCount();
		int ItemCount(int section);
		Control CreateHeader(int section);
		Control CreateItem(int section, int index);
		bool WillHeaderDestroy(Control ctrl, int section);
		bool WillItemDestroy(Control ctrl, int section, int index);
		float GetHeaderSpace(int section);
		float GetItemSpace(int section, int index);
		void OnItemClick(int section, int index);
		void OnHeaderClick(int section);
		void OnBesideClick();
	}
}
