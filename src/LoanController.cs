/*
 * Rerolls the loan terms when more than 80 days of game time have passed since the last roll.
 */
using System;
using FullSerializer;
using UnityEngine;

[fsObject]
public class LoanController {
    public DateTime lastLoanDataUpdateDate = new DateTime(2001, 01, 01);
    public int SmallLoanTime { get; set; }
    public int SmallLoanPercent { get; set; }
    public int LargeLoanTime { get; set; }
    public int LargeLoanPercent { get; set; }

    public void UpdateLoanData(Game game) {
        if ((game.date - lastLoanDataUpdateDate).Days <= 80) {
            return;
        }
        lastLoanDataUpdateDate = game.date;

        // Integer Range excludes its max, so times fall in 80–100 and 250–300 and percents in
        // 10–15 and 20–25.
        SmallLoanTime = UnityEngine.Random.Range(80, 101);
        SmallLoanPercent = UnityEngine.Random.Range(10, 16);
        LargeLoanTime = UnityEngine.Random.Range(250, 301);
        LargeLoanPercent = UnityEngine.Random.Range(20, 26);
    }
}
