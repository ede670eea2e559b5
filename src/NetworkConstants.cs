/*
 * Holds two fixed protocol values, both uint, written in hexadecimal.
 */
using UnityEngine;

public class NetworkConstants
{
    public const uint MAGIC_NUMBER      = 0xF1E2D3C4;
    public const uint VERSION_NONCE     = 0x0000A000;
}
