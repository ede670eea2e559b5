/*
 * Gives two store entry points, plugin setup and buying a feature by id, both with empty bodies.
 */
using UnityEngine;

public class MKStorePlugin
{
    public void InitStorePlugin()
    {
    }

    public void BuyFeature(string featureId)
    {
    }
}
