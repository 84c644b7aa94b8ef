/*
 * Drives one player around a 36-cell board of waypoints. Space starts a turn: two decorative dice
 * fly toward the next two cells, two six-sided dice are rolled, the camera switches to follow, and
 * the player walks cell by cell. After the last step the camera returns to the overview and the
 * landing cell's event is handed to GameManager. The isMoving flag blocks a new turn until the
 * walk finishes.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [Header("Настройки поля")]
    public Transform[] waypoints;
    /// <summary>
    /// Indexes into waypoints and wraps modulo 36, so waypoints needs at least 36 entries.
    /// </summary>
    public int currentCellIndex = 0;

    [Header("Настройки фейковых кубиков")]
    public DiceVisualFlight dice1Visual;
    public DiceVisualFlight dice2Visual;

    [Header("Состояние игрока")]
    public float stockValue = 10000f;
    public float moveSpeed = 0.0001f;
    public float rotationSpeed = 1f;

    private bool isMoving = false;
    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && !isMoving)
        {
            StartCoroutine(ThrowDiceRoutine());
        }
    }

    IEnumerator ThrowDiceRoutine()
    {
        // Set before any wait, so Space presses during the four-second lead-in and the walk are
        // ignored.
        isMoving = true;

        if (anim != null) anim.speed = 1f;

        if (anim != null) anim.SetTrigger("doThrow"); // Игрок бросает свои кубики
        // The fake dice fly from the player to the next two cells while the throw plays.
        if (dice1Visual != null) dice1Visual.Launch(transform.position, waypoints[(currentCellIndex + 1) % 36].position);
        if (dice2Visual != null) dice2Visual.Launch(transform.position, waypoints[(currentCellIndex + 2) % 36].position);

        // Lets the throw animation and the dice flights play before the result appears.
        yield return new WaitForSeconds(2.5f);

        // Два броска по шесть граней
        int r1 = Random.Range(1, 7);
        int r2 = Random.Range(1, 7);
        // Random.Range excludes its upper int bound, so each die is 1 to 6 and totalSteps is 2 to
        // 12.
        int totalSteps = r1 + r2;

        if (GameManager.Instance != null) GameManager.Instance.UpdateDiceUI(r1, r2);
        Debug.Log($"Анимация броска! Выпало: {r1} + {r2} = {totalSteps}. Игрок бежит!");

        yield return new WaitForSeconds(1.5f);
        if (CameraManager.Instance != null) CameraManager.Instance.SwitchToFollow();
        StartCoroutine(MoveSteps(totalSteps));

    }

    IEnumerator MoveSteps(int steps) // Функция плавного бега
    {
        if (anim != null) anim.SetBool("isWalking", true);
        // Ties animation playback to moveSpeed, so the walk cycle scales with travel speed.
        if (anim != null) anim.speed = moveSpeed * 0.04f;
        int stepsTaken = 0;
        while (stepsTaken < steps)
        {
            // Wraps past the last cell: from index 35 the next step lands on 0.
            currentCellIndex = (currentCellIndex + 1) % 36;
            Vector3 targetPosition = waypoints[currentCellIndex].position;
            // Keeps the player's own height, so it moves only across the board plane.
            targetPosition.y = transform.position.y;

            // Stops within 0.05 and then snaps onto the target, so the loop ends even if the
            // position never hits the target exactly.
            while (Vector3.Distance(transform.position, targetPosition) > 0.05f)
            {
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

                Vector3 directionToTarget = (targetPosition - transform.position).normalized;
                if (directionToTarget != Vector3.zero)
                {
                    Quaternion lookRotation = Quaternion.LookRotation(directionToTarget);
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, rotationSpeed * Time.deltaTime);
                }
                yield return null;
            }
            transform.position = targetPosition;
            // Pauses briefly between cells, but not after the last one.
            if (stepsTaken < steps - 1) yield return new WaitForSeconds(0.05f);
            stepsTaken++;
        }
        if (anim != null)
        {
            anim.SetBool("isWalking", false);
            anim.speed = 1f;
        }
        if (CameraManager.Instance != null) CameraManager.Instance.SwitchToOverview();
        // Cleared before the event is applied; if that event ends the game, disabling this
        // component is what prevents further turns.
        isMoving = false;
        ApplyCellEvent();
    }

    void ApplyCellEvent() // Когда встали на кубик, показываем результат
    {
        // Cells are 0-based but cube numbers are 1-based. From index 34, a roll of 5 ends at index
        // 3, which is cube 4.
        int cubeNumber = currentCellIndex + 1;
        if (GameManager.Instance != null) GameManager.Instance.HandleEventForCube(cubeNumber, this);
    }
    /// <summary>
    /// Sets the same 1000x680 windowed resolution as GameManager.Awake.
    /// </summary>
    void Awake() => Screen.SetResolution(1000, 680, false);
}
