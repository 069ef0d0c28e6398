using UnityEngine;

/// <summary>
/// Топливная станция: единица топлива из её контейнера покрывает час выработки энергии
/// (CPlayerStats.RecalcFuel даёт покрытых часов в четыре раза больше нормы).
/// </summary>
public class CFuelStation : MonoBehaviour {

    //Хранилище станции, куда игрок кладет топливо.
    public BITemContainer itemContainer;

    //Предмет-топливо.
    public int fuelItemId;

    /// <summary>
    /// Сжигает по единице топлива на каждый из hours часов, пока оно есть; возвращает число покрытых часов.
    /// </summary>
    public int BurnFuel(int hours) {
        BIItem fuel = new BIItem();
        fuel.id = fuelItemId;
        fuel.count = Mathf.Min(hours, itemContainer.CountItems(fuel));
        if (fuel.count <= 0) {
            return 0;
        }
        itemContainer.TakeItem(fuel, 0);
        itemContainer.UpdateUI();
        return fuel.count;
    }

    public bool HasFuel() {
        BIItem fuel = new BIItem();
        fuel.id = fuelItemId;
        return itemContainer.CountItems(fuel) > 0;
    }
}
