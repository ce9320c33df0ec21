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
	public interface IPurchasingModule
	{
	}

	public partial class ConfigurationBuilder
	{
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { throw new NotImplementedException(); }
		public T Configure<T>() { throw new NotImplementedException(); }
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { throw new NotImplementedException(); }
	}
}
