/*
 * Holds a single static int setting, LEAST_CASH_TO_ENTER_FREE_CASH, which starts at 10.
 */
using UnityEngine;

public class Config
{
    public static int LEAST_CASH_TO_ENTER_FREE_CASH = 10;
}
