/// <summary>
/// Lets subscribers rewrite a ManagedProperty's value as it is read or written. A get hands OnGet
/// the stored value plus a by-ref copy, so handlers change what is returned while the stored value
/// stays the same: a doubling handler returns 20 while 10 stays stored. A set passes the incoming
/// value by ref through OnSet before storing it.
/// </summary>
public class MutableProperties<T> : ManagedProperty<T>
{
        public delegate void GetAction(T a_orginalValue, ref T a_currentValue);
        public delegate void SetAction(ref T a_value);

        public event GetAction OnGet;
        public event SetAction OnSet;

    #region Creation
    public MutableProperties(int a_parent, string a_name)
        : base(a_parent, a_name)
    {
    }

    ~MutableProperties()
    {
        OnGet = null;
        OnSet = null;
    }
    #endregion //Creation

    #region Properties

    public override T Value
    {
        get
        {
			T currentValue = m_value;
            if (OnGet != null)
                OnGet(m_value, ref currentValue);

            return currentValue;
        }
        set
        {
            T mutableValue = value;
            if (OnSet != null)
                OnSet(ref mutableValue);
            m_value = mutableValue;
        }
    }
    #endregion //Properties
}
