// Stands in for the platform plugin's pay component (on the main camera): it would open the
// platform's payment page for an order. No billing is reachable from here, so the order stays unpaid.
using UnityEngine;

namespace COTK.Plugin
{
    public class PayHandler : MonoBehaviour
    {
        public void callPay(int count, int price, string orderId, string notifyUrl, string status)
        {
            Debug.Log("pay " + orderId + " (" + price + "): unpaid");
        }
    }
}
