/*
 * Serializable record of one gold change: amount, type and a direction code.
 */
using System;

[Serializable]
public class GoldRecordInfo {

    public int num;
    public string type;
    public int sn;//1获取 ，2消费
}
