using System;

/// <summary>
/// Slot contest, item of SlotCanPlayResponse.data; accepted tells whether the user already filled the form.
/// </summary>
[Serializable]
public class Contest
{
    public int id;
    public bool accepted;
    public int slotCost;
    public Descriptions descriptionsMap;
    public Descriptions descriptionConfirmsMap;
    public ContestFormField[] contestFormFieldList;

    public Contest()
    {

    }
}
