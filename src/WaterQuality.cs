/*
 * Quality levels ordered by value, Low lowest.
 */
using UnityEngine;
public enum WaterQuality {
	High = 2,Medium = 1,Low = 0
};
