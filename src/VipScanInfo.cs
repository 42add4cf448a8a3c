/*
 * Serializable VIP flag and expiry, both plain ints with snake_case names.
 */
using System;

[Serializable]
public class VipScanInfo{
    public int vip;
    public int vip_expire_at;
}
