/*
 * Numeric result codes, all uint. 1000 means success, and the twelve ERRNO_FRUIT_ codes run one
 * after another from 10060000 to 10060011.
 */
using UnityEngine;

public class ErrorCode
{
    public const uint NEC_SUCCESS						= 1000; //网站接口：成功
    /// <summary>
    /// By name, these codes cover hall, room, table, chair and game membership, in that order.
    /// </summary>
    public const uint ERRNO_FRUIT_NOTINHALL				= 10060000;
    public const uint ERRNO_FRUIT_ROOMFULL				= 10060001;
    public const uint ERRNO_FRUIT_HAVEINROOM			= 10060002;
    public const uint ERRNO_FRUIT_NOTINROOM				= 10060003;
    public const uint ERRNO_FRUIT_NOMATCHROOM			= 10060004;
    public const uint ERRNO_FRUIT_TABLEFULL				= 10060005;
    public const uint ERRNO_FRUIT_NOTINTABLE			= 10060006;
    public const uint ERRNO_FRUIT_HAVEINTABLE			= 10060007;
    public const uint ERRNO_FRUIT_NOMATCHTABLE			= 10060008;
    public const uint ERRNO_FRUIT_CHAIRFULL				= 10060009;
    public const uint ERRNO_FRUIT_HAVEINGAME			= 10060010;
    public const uint ERRNO_FRUIT_NOTINGAME				= 10060011;
}
