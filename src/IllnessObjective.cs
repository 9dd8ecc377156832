/// <summary>
/// The objective of curing the baby's illness.
/// </summary>
public class IllnessObjective : Objective
{
}
