/// <summary>
/// The period the record list sums over; RecordUI.SetRecordType takes 0, 1, 2 in this order.
/// </summary>
public enum RecordType
{
    Day,
    Week,
    Month
}
