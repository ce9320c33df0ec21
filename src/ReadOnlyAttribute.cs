/*
 * Empty PropertyAttribute for marking serialized fields. It holds no data or logic itself.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {

}
