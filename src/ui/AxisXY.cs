/*
 * A serializable choice of the X axis (0) or the Y axis.
 */
using System;
using UnityEngine;

namespace iron.ui
{
    [Serializable]
    public enum AxisXY
    {
        X = 0,
        Y
    }
}
