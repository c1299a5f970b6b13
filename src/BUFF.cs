/*
 * Plain data holder with two GameObject lists and five numeric fields; nothing here reads or
 * changes them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class BUFF
{
    public List<GameObject> dicpoisoning = new List<GameObject>();
    public List<GameObject> listVelocityCorrection = new List<GameObject>();
    public int frozen;
    public int Imprisonment;
    public float VelocityCorrection;
    public float VelocityCorrection2;
    public float poisoning;
}
