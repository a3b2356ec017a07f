/// <summary>
/// The two kinds of card: a part or money.
/// </summary>
public enum CardType { Part, Money }
