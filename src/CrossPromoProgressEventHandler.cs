/// <summary>
/// Signature for handlers that receive a sender and CrossPromoProgressEventArgs.
/// </summary>
public delegate void CrossPromoProgressEventHandler(object sender, CrossPromoProgressEventArgs args);
