/// <summary>
/// Type filter of the transaction history; the type buttons pass these values as ints, so the
/// order must stay as it is.
/// </summary>
public enum SelectedType
{
    AllType,
    WithdrawType,
    DepositType,
    ScratchCardType,
    BonusType,
    WinLossType
}
