/*
 * Declares a class with no members that imports UnityEngine and ZXing.
 */
using UnityEngine;
using ZXing;

public class NativeIntegration
{

}
