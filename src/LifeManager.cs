/*
 * Keeps a locally persisted life count and refills one life every 1800 seconds up to five. A
 * server-granted unlimited period overrides the count. A per-second tick credits due lives and
 * updates the countdown, while player updates set when the unlimited period ends. init must run
 * before use.
 */
using UnityEngine;

public class LifeManager {
	public const int TIMER_FULL = -12000;
	/// <summary>
	/// Marker stored in lifeQuantity while unlimited lives are active; isUnlimitedLives compares
	/// against it.
	/// </summary>
	public const int UNLIM_QUANTITY = -20;

	private const string STORAGE_TIME_TO_ADD_LIFE		= "live_add";
	private const string STORAGE_LIVES_KEY 				= "live_q";

	private const int ADD_LIFE_EVERY_SECONDS = 1800;

	public bool 						isInited = false;
	public SignalInt			signalOnLifeQuantityChanged = new SignalInt();
	public SignalLong			signalOnTimeToNextChanged = new SignalLong();

	private int _life_quantity;
	
	private long _time_to_next;	
	/// <summary>
	/// Client-clock time in milliseconds when the next life is due; 0 means no refill is pending.
	/// </summary>
	private long _time_to_add_life;
	private long _unlimited_lives_until;

	private LifeManager () {

	}

	public void init() {
		isInited = true;
		_life_quantity = KeyValue.readInt(STORAGE_LIVES_KEY, fullLivesCount);
		_time_to_add_life = KeyValue.readLong(STORAGE_TIME_TO_ADD_LIFE, 0L);

        Api.Instance.signalPlayerUpdated.AddListener(onPlayeUpdate);

        onPlayeUpdate(Api.Instance.currentPlayer);

		EachSecond.Instance.signalEachSecond.AddListener(updateTimeToNext);
		EachSecond.Instance.signalOnResume.AddListener(onAppResume);

		updateTimeToNext();
	}

	private long timeToAddLife
	{
		get{
			return _time_to_add_life;
		}
		set{
			_time_to_add_life = value;
			KeyValue.writeLong(STORAGE_TIME_TO_ADD_LIFE, value);
		}
	}

	public int lifeQuantity
	{
		get{
			return _life_quantity;
		}

		set{
			if (value != _life_quantity) {
				_life_quantity = value;
				signalOnLifeQuantityChanged.Invoke(_life_quantity);
				KeyValue.writeInt(STORAGE_LIVES_KEY, _life_quantity);
			}
		}
	}

	public long timeToNext
	{
		get{
			return _time_to_next;
		}

		set{
			if (value != _time_to_next) {
				_time_to_next = value;
				signalOnTimeToNextChanged.Invoke(_time_to_next);
			}
		}
	}

	public int fullLivesCount
	{
		get {
			return 5;
		}
	}

	public InnerProduct refillLivesProduct
	{
		get {
			if (lifeQuantity < 2) {
				return ProductId.RefillLivesFull;
			}

			return ProductId.RefillLivesSmall;
		}
	}

	public bool isUnlimitedLives()
	{
		return lifeQuantity == UNLIM_QUANTITY;
	}

	public bool isFullLife()
	{
		return lifeQuantity >= fullLivesCount;
	}

	bool isTimeToAddLife()
	{
		long now = TimeUtilsMS.Now;
		// During the unlimited period the count is forced to the marker, and the countdown shows
		// the time left in that period.
		if (now < _unlimited_lives_until) {
			lifeQuantity = UNLIM_QUANTITY;
			timeToNext = _unlimited_lives_until - now;
		}
		else if (lifeQuantity < fullLivesCount) {
			
			long time_diff = timeToAddLife - now;
			if(time_diff < 0) {
				timeToNext = 0;
				return true;
			}
			
			timeToNext = time_diff;
		}
		
		return false;
	}

	void updateTimeToNext()
	{		
		// Any negative count, including the unlimited marker, is reset to full first. If the
		// unlimited period is still running, isTimeToAddLife sets the marker back.
		if (lifeQuantity < 0) {
			makeLivesFull();
		}
		if(isTimeToAddLife()){
			++lifeQuantity;
			if (isFullLife())	timeToAddLife = 0;
			else    timeToAddLife += ADD_LIFE_EVERY_SECONDS * 1000;
			
			// Recursing credits every interval missed while away. For example, with 2 lives and a
			// life due 40 minutes ago, two lives are added and the next is due in 20 minutes.
			updateTimeToNext();
		}

	}

	public void makeLivesFull()
	{
		lifeQuantity = fullLivesCount;
		timeToAddLife = 0;
		timeToNext = 0;
	}

	public bool useLife()
	{
		if (isUnlimitedLives()) {
			return true;
		}

		if (lifeQuantity > 0) {
			--lifeQuantity;
			// The refill clock starts only when none is pending, so spending more lives does not
			// push back the life already on its way.
			if (timeToAddLife == 0)	timeToAddLife = TimeUtilsMS.Now + ADD_LIFE_EVERY_SECONDS * 1000;
			
			return true;
		}
		return false;
	}

	public void returnLife()
	{
		if (isUnlimitedLives()) {
			return;
		}

		if (lifeQuantity < fullLivesCount) {
			++lifeQuantity;
		}
		
		// Reaching full clears the refill timer and the countdown.
		if (lifeQuantity == fullLivesCount) {
			makeLivesFull();
		}
	}

	public bool canStartLevel()
	{
		return lifeQuantity > 0 || isUnlimitedLives();
	}

    void onPlayeUpdate(Player player){
		
		if (player.unlimitedLifesStartTime > 0 && player.unlimitedLifesDuration > 0) {
			// The server start time is converted to client time before the duration is added, so
			// isTimeToAddLife compares on one clock.
			_unlimited_lives_until = Api.Instance.serverTimeToClient(player.unlimitedLifesStartTime) + player.unlimitedLifesDuration;
		}
		else {
			_unlimited_lives_until = 0L;
		}
    }

	void onAppResume()
	{
		// Both signals are re-sent on the next frame so listeners refresh their values after a
		// resume.
		EachSecond.onNextFrame(() => {
            signalOnLifeQuantityChanged.Invoke(_life_quantity);
            signalOnTimeToNextChanged.Invoke(_time_to_next);
		});
	}

    public static void relogin()
    {
		EachSecond.Instance.signalEachSecond.RemoveListener(Instance.updateTimeToNext);
		EachSecond.Instance.signalOnResume.RemoveListener(Instance.onAppResume);
        instance = null;
    }

    #region Singleton
    private static LifeManager instance;
    public static LifeManager Instance
    {
        get
        {
            if (instance == null)
                instance = new LifeManager();

            return instance;
		}
	}
	#endregion
}
