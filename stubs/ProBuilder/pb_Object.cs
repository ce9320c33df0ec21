// Stand-in for ProBuilder.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class pb_Object : MonoBehaviour
{
	public void Verify() { throw new NotImplementedException(); }
}
