/*
 * Declares a subtype of BundleCollectionLoader with no members of its own.
 */
using UnityEngine;

public class CoreAssetsLoader : BundleCollectionLoader
{
}
