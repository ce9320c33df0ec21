/*
 * Carries one inventory change to listeners: the entry, the change amount, a process that falls
 * back to the instant one when null, and the traffic record.
 */
using UnityEngine;

public class InventoryChangedEventArgs : System.EventArgs
{
	public CountedItem item;
	public int change;
	public IInventoryChangeProcess changeProcess;
	public StatisticsInfo statistics;
	
	public InventoryChangedEventArgs(CountedItem item, int change, IInventoryChangeProcess process, StatisticsInfo statistics)
	{
		this.item = item;
		this.change = change;
		changeProcess = process ?? InstantInventoryChangeProcess.instance;
		this.statistics = statistics;
	}
}
