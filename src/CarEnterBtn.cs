/*
 * Keeps one static instance that remembers the car last entered and passes enter and exit events
 * to listeners. GetOutTheCar reports the remembered car and clears it, so GetTargetCar gives null
 * until the next entry.
 */
using CarControl;
using UnityEngine;
using UnityEngine.Events;

public class CarEnterBtn : MonoBehaviour
{
    public static CarEnterBtn inst;

    public UnityEvent<CharLife, CarLife> OnGetInTheCar = new UnityEvent<CharLife, CarLife>();
    public UnityEvent<CharLife, CarLife> OnGetOutTheCar = new UnityEvent<CharLife, CarLife>();

    CarLife targetCar;

    void Awake()
    {
        inst = this;
    }

    public void GetInTheCar(CharLife charLife, CarLife carLife)
    {
        targetCar = carLife;
        OnGetInTheCar.Invoke(charLife, carLife);
    }

    public void GetOutTheCar(CharLife charLife)
    {
        CarLife carLife = targetCar;
        targetCar = null;
        OnGetOutTheCar.Invoke(charLife, carLife);
    }

    public Transform GetTargetCar()
    {
        return targetCar ? targetCar.transform : null;
    }
}
