// Stand-in for the billing service, which is not rebuilt: unpaid, no purchase ever succeeds.
public class PurchaseManager
{
    private static PurchaseManager instance;

    public static PurchaseManager GetInstance()
    {
        if(instance == null)
        {
            instance = new PurchaseManager();
        }
        return instance;
    }

    public void RefreshVars()
    {
    }
}
