// Stand-in for Unity IAP 1.x (billing).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityEngine.Purchasing
{
	public partial class ProductMetadata
	{
		public string isoCurrencyCode { get; }
		public string localizedDescription { get; }
		public decimal localizedPrice { get; }
		public string localizedPriceString { get; }
		public string localizedTitle { get; }
	}
}
