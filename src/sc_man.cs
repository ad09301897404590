/*
 * Drives one humanoid character (the local player, a networked copy or a bot) through movement,
 * jumping, falling, ladders, boarding vehicles, shooting, taking damage, dying and respawning.
 * Update runs a small state machine keyed on doing, gated by the can_doing level; outside callers
 * steer it by calling Run every frame plus Jump, FindVehicle, OutVehicle and the weapon methods.
 * Actions that must match on every client go through pairs: a public wrapper sends the matching
 * ...PUN method as a Photon RPC to all clients in network mode, or calls it directly offline.
 * Death schedules Reset, and Reset hands respawning to mp_spawn_player, which comes back through
 * ActivateTrue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class sc_man : MonoBehaviour
{
    // публичные
    public ClassPlayerInfo player_info;
    
    [HideInInspector]
    public Animator animator;
    public EnumDoing doing;

    [HideInInspector]
    public bool grounded;
    [HideInInspector]
    public bool run;
    [HideInInspector]
    public bool runing;
    [HideInInspector]
    public bool fire;
    [HideInInspector]
    public bool death;
    [HideInInspector]
    public bool sit_vehicle;
    
    public int team;
    
    /// <summary>
    /// The character starts each life with health_max and armor_max, copied in Start and again in
    /// ActivateTrue.
    /// </summary>
    public int health = 100;
    public int health_max = 100;
    public int health_100 = 100;
    public int armor = 100;
    public int armor_max = 100;
    public int armor_100 = 100;

    public float speed_max = 1.0f;
    [SerializeField]
    private float rotation_speed = 10.0f;
    [HideInInspector]
    public float speed = 1.0f;
    [HideInInspector]
    public int speed_run = 1;

    /// <summary>
    /// Weapon indices into script_game.weapon given on spawn; 0 means the slot is empty, so that
    /// table entry is never given this way.
    /// </summary>
    public int weapon_0 = 0;
    public int weapon_1 = 0;
    public List<ClassWeapon> weapon = new List<ClassWeapon>();
    [HideInInspector]
    public int weapon_index = 0;
    [HideInInspector]
    public Vector3 target_pos;

    /// <summary>
    /// Index into script_game.vehicle and into that vehicle's place array; Update turns these two
    /// numbers back into vehicle and place every frame.
    /// </summary>
    public int vehicle_num;
    public int place_num;

    public bool player;
    public bool player_view;

    public ClassWeapon current_weapon;

    [SerializeField]
    private Transform weapon_ob;
    [SerializeField]
    private SkinnedMeshRenderer[] mesh_render;

    // приватные
    float speed_temp;
    float step_timer;
    float fall_timer;
    float jump_timer;
    float fire_timer;

    /// <summary>
    /// rotation trails rotation_temp (the yaw asked for by Run) and is only used for the
    /// "rotation_y" animator value; angle is the extra yaw the obstacle rays in Run add on top of
    /// rotation_temp.
    /// </summary>
    float rotation;
    float rotation_temp;
    float angle;

    /// <summary>
    /// Action lock level: 0 free, 1 moving, 2 jumping or falling, 3 standing up, 4 seated in a
    /// vehicle. Run and attacks need below 2, Jump and the fall check need below 3, so a higher
    /// level blocks everything the lower ones allow.
    /// </summary>
    int can_doing = 0;

    /// <summary>
    /// True while a collision touched the character near its feet; counts as ground even when the
    /// ground ray misses.
    /// </summary>
    bool collision;
    bool reload;
    bool shoot;
    bool rag_doll;

    Vector3 direction;
    Vector3 direction_temp;

    /// <summary>
    /// Ground ray result from Update, reused by PlaySoundStep to pick the footstep surface.
    /// </summary>
    RaycastHit hit;
    AnimatorStateInfo anim_state;
    AudioSource audio_source;
    PhotonView view;
    TextMesh tMesh;

    Transform camera_transform;
    Transform body;
    Transform pelvis;
    Transform spine_1;
    Transform spine_2;
    Transform foot_l;
    Transform foot_r;
    Transform forearm_l;
    Transform forearm_r;
    Transform hand_l;
    Transform hand_r;
    Transform item_l;
    Transform item_r;

    [HideInInspector]
    public Transform bip_target;
    [HideInInspector]
    public Transform bip;
    [HideInInspector]
    public Transform enemy;
    [HideInInspector]
    public Transform vehicle;
    [HideInInspector]
    public ClassVehiclePlace place;

    [HideInInspector]
    public sc_game script_game;
    [HideInInspector]
    public mp_game script_mp_game;
    [HideInInspector]
    public sc_player script_player;
    [HideInInspector]
    public mp_spawn_player script_spawn;
    [HideInInspector]
    public mp_base near_base;


    /// <summary>
    /// Awake only fills in script_game when the Inspector left it empty, so Start can already call
    /// AddPlayer on it.
    /// </summary>
    void Awake()
    {
        if (!script_game)
        {
            script_game = GameObject.Find("Game").GetComponent<sc_game>();
        }
        tMesh = gameObject.GetComponentInChildren<TextMesh>();
    }

    void Start()
    {
        health = health_max;
        armor = armor_max;

        if (Camera.main)
        {
            camera_transform = Camera.main.transform;
        }
        view = GetComponent<PhotonView>();

        animator = GetComponent<Animator>();

        audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.volume = 1.0f;

        speed_run = 2;

        if (!script_mp_game)
        {
            script_mp_game = GameObject.Find("MPgame").GetComponent<mp_game>();
        }

        // sc_player is looked up on the same object as sc_game.
        script_player = script_game.transform.GetComponent<sc_player>();

        bip = transform.FindChild("Root_jnt").FindChild("Hips_jnt");
        bip_target = bip.FindChild("Body_jnt").FindChild("Spine_jnt").FindChild("Head_jnt");

        // the owner's RPCs arm every copy
        if (view.isMine || !script_mp_game.net)
        {
            if (weapon_0 != 0)
            {
                AddWeapon(weapon_0);
            }
            if (weapon_1 != 0)
            {
                AddWeapon(weapon_1);
            }
            SelectWeapon(0);
        }

        script_game.AddPlayer(transform);

        if (view.isMine || !script_mp_game.net)
        {
            Invoke("FindBases", 1.0f);
        }

        // The name tag is hidden for the local player, either the owned copy or any player when
        // the "multiplayer" preference is 0. Networked players show their Photon owner name, and
        // others get "bot" plus a number from 0 to 999, since the int Random.Range excludes its
        // upper bound.
        if (player && (view.isMine || PlayerPrefs.GetInt("multiplayer") == 0))
            tMesh.gameObject.active = false;

        else if (player_view)
            tMesh.text = view.owner.name;
        else
            tMesh.text = "bot" + Random.Range(0, 1000);


        // Tag colour is blue for team 0 and red for team 1; any other team keeps the mesh's own
        // colour.
        if (team == 0)
            tMesh.color = Color.blue;
        else if (team == 1)
            tMesh.color = Color.red;

    }

    /*------------------------------
   
                    UPDATE
   
    ------------------------------*/
    void Update()
    {
        anim_state = animator.GetCurrentAnimatorStateInfo(0);

        // Turns other characters' name tags to point along the line from the camera, so the text
        // reads the right way round on screen.
        if (!view.isMine || !player)
        {
            tMesh.transform.eulerAngles = Quaternion.LookRotation(tMesh.transform.position - camera_transform.position).eulerAngles;
        }

        // Vehicle and seat are re-read every frame from the stored indices, so vehicle and place
        // are only valid after a vehicle list exists.
        if (script_game.vehicle.Count > 0 && vehicle_num < script_game.vehicle.Count)
        {
            vehicle = script_game.vehicle[vehicle_num];
            place = vehicle.GetComponent<sc_vehicle>().place[place_num];
        }

        // если на земле
        if (Physics.Raycast(transform.position + new Vector3(0.0f, 1.0f, 0.0f), Vector3.down, out hit, 1.2f) || collision)
        {
            fall_timer = 0.0f;
            grounded = true;
        }
        else
        {
            grounded = false;
        }
        if (doing != EnumDoing.jump)
            animator.SetBool("grounded", grounded);

        // Being off the ground for more than 0.5 s in a row switches to the fall state. Any
        // grounded frame resets fall_timer, so short drops never trigger it, and stand-up (level
        // 3) or vehicle (level 4) never does.
        if (doing != EnumDoing.jump && !grounded && doing != EnumDoing.fall && can_doing < 3)
        {
            fall_timer += Time.deltaTime;
            if (fall_timer > 0.5)
            {
                fall_timer = 0.0f;
                can_doing = 2;
                doing = EnumDoing.fall;
                animator.SetInteger("doing", 3);
            }
        }

        // проверяем анимацию на окончание, и убераем флаг дюики если анимация заканчилась
        if (doing == EnumDoing.stand_up)
        {
            // Control comes back once the stand-up clip has played 88 percent of its length;
            // MoveFalse ends in Idle, which drops can_doing to 0.
            if (anim_state.normalizedTime >= 0.88f)
            {
                if (anim_state.IsName("stand_up_front") || anim_state.IsName("stand_up_back"))
                {
                    MoveFalse();
                    Debug.Log("stand");
                }
            }
        }
        // если идим к машине
        else if (doing == EnumDoing.go_to_vehicle)
        {
            Vector3 rotation_1 = Quaternion.LookRotation(place.door_point.position - transform.position).eulerAngles;

            // Distance to the door is measured on the ground plane only, so a height difference
            // does not keep the character from boarding.
            float distance_1 = Vector3.Distance(new Vector3(place.door_point.position.x, 0, place.door_point.position.z), new Vector3(transform.position.x, 0, transform.position.z));

            // Walks toward the door with obstacle rays on. Within 5 units it boards, and beyond 25
            // it gives up.
            Run(Vector3.forward, rotation_1.y, true);
            // условие для переключения на анимацию залезания в машину
            if (distance_1 < 5.0f)
            {
                SitVehicle();
            }
            if (distance_1 > 25.0f)
            {
                FindVehicleFalse();
            }
        }
        else if (doing == EnumDoing.sit_vehicle)
        {
            // While seated the body is snapped to the seat every frame, because EnabledMesh made
            // the rigidbody kinematic.
            transform.position = place.place_point.position;
            transform.eulerAngles = place.place_point.eulerAngles;

            if (!sit_vehicle)
                SitVehicle();
        }
        // если человек прыгает
        else if (doing == EnumDoing.jump)
        {
            // A jump ends on landing once at least 0.1 s has passed, so the launch frame, still
            // grounded, does not end it. It also ends after 1 s in the air; either way Move gives
            // back level 1 control.
            jump_timer += Time.deltaTime;
            if (jump_timer > 1.0f)
            {
                Move();
                jump_timer = 0.0f;
                animator.SetBool("jump", false);
            }
            if (grounded && jump_timer > 0.1)
            {
                Move();
                animator.SetBool("jump", false);
                animator.SetBool("grounded", true);

                if (!audio_source.isPlaying)
                    PlaySoundStep();
            }
        }
        // если человек упал
        else if (doing == EnumDoing.fall && grounded)
        {
            fall_timer = 0.0f;
            Move();

            if (!audio_source.isPlaying)
                PlaySoundStep();
        }

        // если разрешено передвижение
        if (run && grounded)
        {
            step_timer += Time.deltaTime;
            // Step interval shrinks as speed grows: at speed 2 it is 0.15 / 0.5 = 0.3 s, at speed
            // 3 it is 0.2 s.
            if (step_timer > 0.15f / (speed / 4))
            {
                step_timer = 0.0f;
                PlaySoundStep();
            }

            // легкое движение персонажа, для плавности анимации и движения по направлению возгляда
            Vector3 vel = transform.TransformDirection(direction) * speed * speed_max;
            // Only horizontal velocity is set; the vertical part is kept so gravity and jump force
            // still act.
            rigidbody.velocity = new Vector3(vel.x, rigidbody.velocity.y, vel.z);

            // The body turns toward the yaw asked for by Run plus the obstacle offset in angle.
            RotateTo(rotation_temp + angle);

            direction = Vector3.Lerp(direction, direction_temp, 10.0f * Time.deltaTime);
            speed = Mathf.Lerp(speed, speed_temp, 10.0f * Time.deltaTime);

            animator.SetFloat("direction_x", direction.x);
            animator.SetFloat("direction_z", direction.z);
            animator.SetFloat("speed", speed);
            animator.SetFloat("rotation_y", -Functions.AngleSingle180(transform.eulerAngles.y - rotation));
            rotation = Quaternion.Slerp(Quaternion.Euler(0.0f, rotation, 0.0f), Quaternion.Euler(0.0f, rotation_temp, 0.0f), 5.0f * Time.deltaTime).eulerAngles.y;

            // включение анимации бега, для более резких переходов между анимациями
            if (runing)
            {
                speed_temp = speed_run + 1.0f;

                animator.SetBool("run", true);
            }
            else
            {
                speed_temp = speed_run;

                animator.SetBool("run", false);
            }

            // условие для перехода в анимацию 'Idle' ( стойка ) при остановке человека
            if (direction.magnitude < 0.1f && doing != EnumDoing.go_to_vehicle)
            {
                Idle();
            }
            // direction_temp is cleared each frame, so Run must be called every frame to keep
            // moving. Once it stops, direction eases to zero, and below magnitude 0.1 the
            // character goes to Idle.
            direction_temp = Vector3.zero;
        }

        // если разрешены атаки
        if (weapon.Count > 0 && can_doing < 2)
        {
            // если огонь
            if (fire)
            {
                if (!shoot && current_weapon.bullets > 0)
                {
                    shoot = true;
                    Shoot();
                }
                if (shoot)
                {
                    fire_timer += Time.deltaTime;
                    if (fire_timer >= current_weapon.fire_rate)
                    {
                        fire_timer = 0.0f;
                        shoot = false;
                        fire = false;
                    }
                }

            }
            // если нет патронов, перезаряжаем
            if (current_weapon.clips > 0 && !reload && current_weapon.bullets <= 0)
            {
                Reload();
            }
        }
    }

    void OnCollisionEnter(Collision _collision)
    {
        // Only the first contact is checked: a point below pivot + 0.2 counts as standing on
        // something.
        if (_collision.contacts.Length > 0)
        {
            // если касание снизу, ставим collision = true
            if (_collision.contacts[0].point.y < transform.position.y + 0.2f)
            {
                collision = true;
            }
        }

        // если кулизи с малометрными предметами, выходим из функции
        if (_collision.rigidbody && _collision.rigidbody.mass < 30)
            return;

        // если скорость сталкновения больше 200
        if (_collision.relativeVelocity.sqrMagnitude > 200 && _collision.transform.root.GetComponent<sc_vehicle>())
        {
            AudioSource.PlayClipAtPoint(script_game.sound_man_hit[Random.Range(0, script_game.sound_man_hit.Length)], transform.position, 1);
            Damage(_collision.relativeVelocity.sqrMagnitude / 10, _collision.relativeVelocity * 0.2f);
        }
    }

    void OnCollisionExit(Collision _collision)
    {
        // Any collision ending clears the flag, even if another surface is still touching.
        collision = false;
    }

    void OnTriggerStay(Collider _collision)
    {
        // если трегер "лестница" 
        if (_collision.transform.tag == "ladder")
        {
            Vector3 direct = Vector3.zero;
            // Forward input climbs and backward input descends at 15 units per second along the
            // ladder trigger's own up axis; no input leaves the position alone.
            if (direction.z > 0.0f)
            {
                direct = Vector3.up * 15.0f;
            }
            else if (direction.z < 0.0f)
            {
                direct = Vector3.down * 15.0f;
            }
            transform.position += _collision.transform.TransformDirection(direct * Time.deltaTime);
        }
    }

    /// <summary>
    /// Ends a jump or fall: control returns at level 1 with run on, so the next Update frames apply
    /// Run input again.
    /// </summary>
    void Move()
    {
        can_doing = 1;

        animator.applyRootMotion = false;
        animator.SetInteger("doing", 0);
        doing = EnumDoing.idle;
        run = true;
    }

    void MoveFalse()
    {
        animator.applyRootMotion = false;
        animator.SetInteger("doing", 0);
        animator.SetFloat("speed", 0.0f);
        animator.SetBool("run", false);
        animator.SetFloat("direction_x", 0.0f);
        animator.SetFloat("direction_z", 0.0f);
        speed = 0.0f;
        Idle();
    }

    void Idle()
    {
        animator.applyRootMotion = false;
        animator.SetInteger("doing", 0);
        animator.SetInteger("condition", 0);
        doing = EnumDoing.idle;
        can_doing = 0;
        run = false;
    }

    /// <summary>
    /// Always stores the requested direction and yaw, but only takes control and sets run when
    /// can_doing is below 2. With _hit set, two short rays aimed forward-left and forward-right at
    /// knee height nudge angle 10 degrees away from a non-door obstacle per call. With no obstacle,
    /// angle eases back by 5 per call; it stays a multiple of 5, so it lands exactly on 0, for
    /// example 15, 10, 5, 0.
    /// </summary>
    public void Run(Vector3 _direction, float _rotation_y, bool _hit)
    {
        if (can_doing < 2)
        {
            can_doing = 1;
            if (!animator)
            {
                animator = GetComponent<Animator>();
            }
            animator.SetInteger("doing", 0);

            if (_hit)
            {
                RaycastHit hit;
                if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), transform.TransformDirection(new Vector3(1, -0.5f, 1)), out hit, 0.7f) && hit.transform.tag != "door")
                {
                    angle -= 10;
                }
                else if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), transform.TransformDirection(new Vector3(-1, -0.5f, 1)), out hit, 0.7f) && hit.transform.tag != "door")
                {
                    angle += 10;
                }

                else if (angle > 0)
                {
                    angle -= 5;
                }
                else if (angle < 0)
                {
                    angle += 5;
                }
            }
            else
            {
                angle = 0;
            }

            run = true;
        }

        rotation_temp = _rotation_y;
        direction_temp = _direction;
    }

    public void Jump()
    {
        // Allowed only on the ground and below level 3. The push is (0,2,0) plus the local move
        // direction scaled by speed / 5, times 6000; moving forward at speed 3 gives (0, 12000,
        // 3600).
        if (grounded && doing != EnumDoing.jump && can_doing < 3)
        {
            run = false;
            can_doing = 2;
            animator.SetInteger("doing", 2);
            doing = EnumDoing.jump;
            jump_timer = 0.0f;

            rigidbody.AddForce((new Vector3(0.0f, 2.0f, 0.0f) + transform.TransformDirection(direction_temp * (speed / 5))) * 6000.0f);

            animator.SetBool("grounded", false);

            AudioSource.PlayClipAtPoint(script_game.sound_jump[Random.Range(0, script_game.sound_jump.Length)], transform.position, 1.0f);
        }
    }

    public void RotateTo(float _rotation)
    {
        // Only the yaw is eased toward the target, at rotation_speed per second as the Slerp
        // factor; the current x and z angles are written back unchanged.
        Vector3 temp = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, _rotation, 0), rotation_speed * Time.deltaTime).eulerAngles;

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, temp.y, transform.eulerAngles.z);
    }

    /// <summary>
    /// The second argument turns the body; the first only drives the "aim_ver" animator value.
    /// </summary>
    public void FireRotateTo(float _angle_y, float _angle_x)
    {
        RotateTo(_angle_x);

        animator.SetFloat("aim_ver", _angle_y);
        animator.SetBool("fire", true);
    }

    /// <summary>
    /// Picks the nearest active vehicle within 20 units, then its free seat whose door is nearest,
    /// within 50. If either search finds nothing, the state is left as it was. Only indices are
    /// stored here; Update resolves and walks to the seat.
    /// </summary>
    public void FindVehicle()
    {
        if (doing == EnumDoing.stand_up)
            return;

        // переменные для поиска транспорта
        float dis;
        float nearest_dis = 20.0f;
        int nearest_vehicle_num = 0;
        Transform temp;
        Transform nearest_vehicle = null;
        // These locals shadow the fields place and place_num; the field is set through
        // this.place_num below.
        ClassVehiclePlace place;
        ClassVehiclePlace nearest_place = null;
        int place_num = 0;

        // ищем ближайший транспорт в радиусе
        for (int i = 0; i < script_game.vehicle.Count; i++)
        {
            temp = script_game.vehicle[i];
            dis = Vector3.Distance(transform.position, temp.position);
            if (temp.gameObject.active && dis < nearest_dis)
            {
                nearest_dis = dis;
                nearest_vehicle = temp;
                nearest_vehicle_num = i;
            }
        }

        // если такой транспорт найден выбираем ближайшее место с боку и идим к ней
        if (nearest_vehicle)
        {
            nearest_dis = 50.0f;
            for (int i = 0; i < nearest_vehicle.GetComponent<sc_vehicle>().place.Length; i++)
            {
                // ищем лучшее ближнее место с боку
                place = nearest_vehicle.GetComponent<sc_vehicle>().place[i];
                dis = Vector3.Distance(transform.position, place.door_point.position);
                if (dis < nearest_dis && !place.use)
                {
                    nearest_dis = dis;
                    nearest_place = place;
                    place_num = i;
                }
            }

            // если ничего не найдено, выходим
            if (nearest_place == null || nearest_place.use) return;

            // идим к машине
            doing = EnumDoing.go_to_vehicle;

            vehicle_num = nearest_vehicle_num;
            this.place_num = place_num;
        }

    }

    /// <summary>
    /// Abandons the walk to a vehicle and marks the current seat as free.
    /// </summary>
    void FindVehicleFalse()
    {
        doing = EnumDoing.idle;
        place.use = false;
    }

    /// <summary>
    /// Seat 0 starts the engine and, for characters without player_view, enables the vehicle's
    /// driving bot, which looks for a path point after 1 s. Seat 1 enables a turret bot if the
    /// vehicle has one. Physics, collider and audio are switched off and the meshes stay visible
    /// unless the seat hides them. Level 4 then blocks running, shooting, jumping and fall checks
    /// until OutVehiclePUN.
    /// </summary>
    void SitVehicle()
    {
        sit_vehicle = true;
        doing = EnumDoing.sit_vehicle;

        if (player)
            script_player.SitVehicle(true);

        if (place_num == 0)
        {
            vehicle.GetComponent<sc_vehicle>().EngineStart();
        }
        if (vehicle.GetComponent<sc_turret>())
            vehicle.GetComponent<sc_turret>().enabled = true;

        if (!player_view)
        {
            if (place_num == 0)
            {
                vehicle.GetComponent<sc_vehicle_bot>().enabled = true;
                vehicle.GetComponent<sc_vehicle_bot>().Invoke("FindNearPoint", 1.0f);
            }
            if (place_num == 1 && vehicle.GetComponent<sc_turret_bot>())
                vehicle.GetComponent<sc_turret_bot>().enabled = true;
        }

        animator.SetInteger("doing", 4);

        EnabledMesh(false, place.hide);

        place.man = transform;
        place.use = true;
        run = false;

        can_doing = 4;
    }

    /// <summary>
    /// While Photon is connected, leaving goes out as an RPC to all clients so every copy frees the
    /// seat; otherwise it runs locally.
    /// </summary>
    public void OutVehicle()
    {

        if (PhotonNetwork.connected)
        {
            view.RPC("OutVehiclePUN", PhotonTargets.All);
        }
        else OutVehiclePUN();
    }
    [PunRPC]
    void OutVehiclePUN()
    {
        sit_vehicle = false;
        doing = EnumDoing.idle;

        if (player)
            script_player.SitVehicle(false);

        if (place_num == 0)
        {
            vehicle.GetComponent<sc_vehicle>().EngineStop();
        }

        animator.SetInteger("doing", 0);

        EnabledMesh(true, true);

        place.man = null;
        place.use = false;

        run = false;
        can_doing = 0;

        MoveFalse();
        RaycastHit hit_temp;
        Vector3 temp_point = place.door_point.position;
        // Puts the character on the ground under the door by casting down from 50 above over 100
        // units; if nothing is hit it stands at the door point itself.
        if (Physics.Raycast(place.door_point.position + new Vector3(0.0f, 50, 0.0f), Vector3.down, out hit_temp, 100))
        {
            temp_point = hit_temp.point;
        }
        transform.position = temp_point;
    }

    void PlaySoundStep()
    {
        // Starts with a default step sound and switches by the physic material name of the last
        // ground hit; Unity names instanced materials with the " (Instance)" suffix matched here.
        // Terrain always gets the default.
        audio_source.clip = script_game.sound_step_default[Random.Range(0, script_game.sound_step_default.Length)];
        if (hit.collider && hit.collider.GetType() != typeof(TerrainCollider) && hit.collider.material)
        {
            if (hit.collider.material.name == "Metal (Instance)")
            {
                audio_source.clip = script_game.sound_step_metal[Random.Range(0, script_game.sound_step_metal.Length)];
            }
            else if (hit.collider.material.name == "Wood (Instance)")
            {
                audio_source.clip = script_game.sound_step_wood[Random.Range(0, script_game.sound_step_wood.Length)];
            }
            else if (hit.collider.material.name == "Water (Instance)")
            {
                audio_source.clip = script_game.sound_step_water[Random.Range(0, script_game.sound_step_water.Length)];
            }
        }
        audio_source.Play();
    }

    /*------------------------------
   
                WEAPON
   
    ------------------------------*/
    public void AddWeapon(int _index)
    {
        if (script_mp_game.net)
        {
            view.RPC("AddWeaponPUN", PhotonTargets.All, _index);
        }
        else
            AddWeaponPUN(_index);
    }
    [PunRPC]
    public void AddWeaponPUN(int _index)
    {
        // The weapon template is cloned from script_game.weapon, then its prefab is spawned at
        // weapon_ob's "create_point", parented to weapon_ob and given full bullets and clips. Each
        // client runs this through the RPC, so every copy has its own model.
        ClassWeapon temp = script_game.weapon[_index].Clone();

        temp.transform = Instantiate(temp.prefab, weapon_ob.FindChild("create_point").position, weapon_ob.FindChild("create_point").rotation) as Transform;
        temp.transform.parent = weapon_ob;
        temp.muzzle_flash = temp.transform.FindChild("muzzle_flash");
        temp.shoot_point = temp.transform.FindChild("shoot_point");

        temp.bullets = temp.max_bullets;
        temp.clips = temp.max_clips;

        weapon.Add(temp);

        AudioSource.PlayClipAtPoint(script_game.sound_add_weapon[Random.Range(0, script_game.sound_add_weapon.Length)], transform.position, 0.5f);
    }


    public void SelectWeapon(int _index)
    {
        if (script_mp_game.net)
        {
            view.RPC("SelectWeaponPUN", PhotonTargets.All, _index);
        }
        else
            SelectWeaponPUN(_index);
    }
    [PunRPC]
    public void SelectWeaponPUN(int _index)
    {
        // Out-of-range requests and switching during a reload are ignored.
        if (_index >= weapon.Count || weapon.Count == 0 || reload)
            return;

        weapon_index = _index;
        current_weapon = weapon[_index];
        if (!animator)
        {
            animator = GetComponent<Animator>();
        }
        animator.SetInteger("weapon", current_weapon.type);

        AudioSource.PlayClipAtPoint(script_game.sound_select_weapon[Random.Range(0, script_game.sound_select_weapon.Length)], transform.position, 0.5f);

        // Only the chosen weapon's model is shown, with its muzzle flash hidden; all others are
        // deactivated.
        for (int i = 0; i < weapon.Count; i++)
        {
            if (i == _index)
            {
                weapon[i].transform.gameObject.SetActive(true);
                weapon[i].muzzle_flash.gameObject.SetActive(false);
            }
            else
            {
                weapon[i].transform.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Destroys every weapon model and empties the list; current_weapon still refers to the old
    /// entry until the next SelectWeapon.
    /// </summary>
    public void WeaponClear()
    {
        for (int i = 0; i < weapon.Count; i++)
        {
            Destroy(weapon[i].transform.gameObject);
        }
        weapon.Clear();
    }


    public void NextWeapon()
    {
        if (weapon.Count == 0 || reload)
            return;

        // Wraps around: with 3 weapons index 2 goes to 0; PreviousWeapon takes 0 to 2.
        weapon_index++;
        if (weapon_index >= weapon.Count)
            weapon_index = 0;

        SelectWeapon(weapon_index);
    }


    public void PreviousWeapon()
    {
        if (weapon.Count == 0 || reload)
            return;

        weapon_index--;
        if (weapon_index < 0)
            weapon_index = weapon.Count - 1;

        SelectWeapon(weapon_index);
    }


    public void Reload()
    {
        reload = true;

        AudioSource.PlayClipAtPoint(current_weapon.sound_reload, transform.position, 0.5f);

        animator.SetBool("reload", true);
        // The magazine is refilled 3.5 s later. If reload was cleared before then, ReloadAfter
        // does nothing.
        Invoke("ReloadAfter", 3.5f);
    }
    public void ReloadAfter()
    {
        if (!reload)
            return;

        // Refills the weapon at weapon_index and spends one clip.
        weapon[weapon_index].bullets = weapon[weapon_index].max_bullets;
        weapon[weapon_index].clips--;

        reload = false;
        fire_timer = 0.0f;
        shoot = false;
        fire = false;
        animator.SetBool("reload", false);
    }


    public void EndFire()
    {
        fire = false;
        if (animator)
        {
            animator.SetBool("fire", false);
        }
    }


    /// <summary>
    /// Sends the flash and sound to every client while Photon is connected, then spawns
    /// bullets_count bullets from this copy only. Each is aimed from shoot_point at target_pos and
    /// turned by its own random offset of up to accuracy degrees on two axes. One bullet is taken
    /// from the magazine per call, however many pellets fly.
    /// </summary>
    public void Shoot()
    {
        if (PhotonNetwork.connected)
        {
            view.RPC("ShootEffect", PhotonTargets.All);
        }
        else ShootEffect();

        for (int i = 0; i < current_weapon.bullets_count; i++)
        {
            Vector2 ran_rot = new Vector2(Random.Range(-current_weapon.accuracy, current_weapon.accuracy), Random.Range(-current_weapon.accuracy, current_weapon.accuracy));
            Quaternion rot = Quaternion.LookRotation(target_pos - current_weapon.shoot_point.position);
            CreateBullet(target_pos, ran_rot, rot);
        }
        current_weapon.bullets--;
    }


    [PunRPC]
    void ShootEffect()
    {
        FireEffectTrue();
        // The muzzle flash stays on for 0.05 s.
        Invoke("FireEffectFalse", 0.05f);

        if (current_weapon.sound_shoot)
        {
            AudioSource.PlayClipAtPoint(current_weapon.sound_shoot, transform.position, 0.5f);
        }
    }


    [PunRPC]
    void CreateBullet(Vector3 _pos, Vector2 _ran_rot, Quaternion _rot)
    {
        Transform bullet_temp;
        // In network mode the bullet is created through PhotonNetwork.Instantiate by prefab name,
        // so it appears on all clients; offline it is a plain local Instantiate.
        if (script_mp_game.net)
        {
            bullet_temp = PhotonNetwork.Instantiate(current_weapon.bullet.name, current_weapon.shoot_point.position, _rot, 0).transform;
        }
        else
        {
            bullet_temp = Instantiate(current_weapon.bullet, current_weapon.shoot_point.position, _rot) as Transform;
        }

        sc_bullet temp = bullet_temp.GetComponent<sc_bullet>();
        // The spread is added to the bullet's local angles after it is aimed at the target.
        bullet_temp.localEulerAngles += new Vector3(_ran_rot.x, _ran_rot.y, 0);

        temp.root = transform;
        temp.power = current_weapon.damage;
        temp._speed = current_weapon.bullet_speed;
        temp.force = current_weapon.force;
        if (script_mp_game.net)
        {
            // Only the owning client's bullet counts as its own in network mode; offline every
            // bullet does.
            temp.is_mine = view.isMine;
        }
        else
        {
            temp.is_mine = true;
        }
        temp.net = script_mp_game.net;
    }


    void FireEffectFalse()
    {
        animator.SetBool("shot", false);
        if (current_weapon.muzzle_flash)
        {
            current_weapon.muzzle_flash.gameObject.SetActive(false);
        }
    }


    void FireEffectTrue()
    {
        if (current_weapon.muzzle_flash)
        {
            // The "shot" animator flag is only raised when the weapon has a muzzle flash.
            animator.SetBool("shot", true);
            current_weapon.muzzle_flash.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Caches bones by walking fixed child names under _unit; the whole chain must exist, since
    /// each lookup continues from the one before.
    /// </summary>
    void FindBones(Transform _unit)
    {
        pelvis = _unit.FindChild("abdomen");
        spine_1 = pelvis.FindChild("spine");

        foot_l = pelvis.FindChild("thigh.L").FindChild("calf.L");
        foot_r = pelvis.FindChild("thigh.R").FindChild("calf.R");

        spine_2 = spine_1.FindChild("thorax");
        forearm_l = spine_2.FindChild("shoulder.L").FindChild("upperarm.L").FindChild("forearm.L");
        forearm_r = spine_2.FindChild("shoulder.R").FindChild("upperarm.R").FindChild("forearm.R");
        hand_l = forearm_l.FindChild("hand.L");
        hand_r = forearm_r.FindChild("hand.R");

        item_l = hand_l.FindChild("item.L");
        item_r = hand_r.FindChild("item.R");

    }

    // проверка куда смотиртит Арматура и подьем по направлению её позвоночника
    public void StandUp()
    {
        // Level 3 blocks running, shooting, jumping and fall checks until Update sees the stand-up
        // clip finish.
        doing = EnumDoing.stand_up;
        can_doing = 3;
        rag_doll = false;
        // The hips' roll picks the clip: a z angle between 0 and 180 gives stand_up 0, anything
        // else stand_up 1. Either way the body takes the hips' yaw.
        if (Functions.AngleSingle180(bip.eulerAngles.z) < 180 && Functions.AngleSingle180(bip.eulerAngles.z) > 0)
        {
            // лицом вверх
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, bip.eulerAngles.y, transform.eulerAngles.z);
            animator.SetInteger("stand_up", 0);
        }
        else
        {
            // лицом вниз
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, bip.eulerAngles.y, transform.eulerAngles.z);
            animator.SetInteger("stand_up", 1);
        }

        animator.SetInteger("doing", 5);

        // проверка высоты по лучу
        RaycastHit hit;
        // The body is moved to 0.3 below the ground found under the hips, within 2 units below a
        // point 0.5 above them.
        if (Physics.Raycast(bip.position + new Vector3(0, 0.5f, 0), Vector3.down, out hit, 2.0f))
        {
            transform.position = new Vector3(transform.position.x, hit.point.y - 0.3f, transform.position.z);
        }
    }
    public void Damage(float _damage, Vector3 _direction)
    {
        // Raw damage is scaled by a random factor from 1 to 1.3 and truncated, so 50 becomes 50 to
        // 65. This is rolled once before the RPC, so all clients apply the same number.
        int damage = (int)Random.Range(_damage, _damage * 1.3f);
        if (script_mp_game.net)
        {
            view.RPC("DamagePUN", PhotonTargets.All, damage, _direction);
        }
        else DamagePUN(damage, _direction);
    }
    [PunRPC]
    public void DamagePUN(int _damage, Vector3 _direction)
    {
        int ostatok = _damage;
        if (death)
            return;

        // Armor soaks damage first and only the overflow reaches health. With armor 20 and 50
        // damage, armor goes to 0 and health loses 30. With armor 100 health is untouched. If
        // armor hits exactly 0 the overflow is 0.
        if (armor > 0)
        {
            armor -= ostatok;
            if (armor <= 0)
            {
                ostatok = Mathf.Abs(armor);
                armor = 0;
            }
        }

        if (armor <= 0)
        {
            health -= ostatok;
        }

        // A hit of over 60 that does not kill knocks the character into ragdoll.
        if (health <= 0)
        {
            Death(_direction);
        }
        else if (_damage > 60 && health > 0 && !rag_doll)
        {
            RagDoll();
        }
    }


    void Death(Vector3 _direction)
    {
        if (death)
            return;

        death = true;

        rigidbody.AddForce(_direction * 50000);

        if (player)
        {
            script_player.Death();
        }

        // Frees the seat so another character can take it.
        if (vehicle && place.use)
        {
            place.use = false;
        }

        // A character dying in a vehicle is shown again, with its physics still off.
        if (doing == EnumDoing.sit_vehicle)
            EnabledMesh(false, true);

        RagDoll();
        // Reset runs 5 s later and hands the body to the spawner.
        Invoke("Reset", 5);

        AudioSource.PlayClipAtPoint(script_game.sound_death[Random.Range(0, script_game.sound_death.Length)], transform.position, 0.5f);

        // The team score is lowered only by the master client or offline, so one death counts once
        // across the network.
        if (PhotonNetwork.isMasterClient || !script_mp_game.net)
        {
            script_mp_game.team[team].score--;
        }

        if (view.isMine)
        {
            player_info.death++;
        }
    }


    /// <summary>
    /// Each kill adds one to the kill count and 500 to player_money.
    /// </summary>
    public void Kill()
    {
        player_info.kills++;
        script_mp_game.player_money += 500;
    }


    void RagDoll()
    {
        rag_doll = true;
        EndFire();
        // The ragdoll component is added only once; later calls just set the flag and stop firing.
        if (!GetComponent<sc_ragdoll>())
        {
            run = false;
            gameObject.AddComponent(typeof(sc_ragdoll));
        }
    }


    /// <summary>
    /// _enabled switches collider, physics and audio together: off makes the rigidbody kinematic.
    /// _enabled_mesh only shows or hides the skinned meshes.
    /// </summary>
    void EnabledMesh(bool _enabled, bool _enabled_mesh)
    {
        for (int i = 0; i < mesh_render.Length; i++)
        {
            if (mesh_render[i])
            {
                mesh_render[i].enabled = _enabled_mesh;
            }
        }

        collider.enabled = _enabled;
        rigidbody.isKinematic = !_enabled;
        audio.enabled = _enabled;
    }

    /// <summary>
    /// Clears weapons, hides the object and returns to Idle. Only the owning copy, or offline, asks
    /// the spawner to start the respawn timer.
    /// </summary>
    void Reset()
    {
        health = health_max;
        armor = 0;
        fire = false;
        WeaponClear();
        rigidbody.velocity = Vector3.zero;

        if (GetComponent<sc_ragdoll>())
        {
            GetComponent<sc_ragdoll>().ActivateFalse();
        }
        gameObject.SetActive(false);
        Idle();

        if (view.isMine || !script_mp_game.net)
            script_spawn.ReSpawnTime();
    }

    /// <summary>
    /// Sent by RPC so every copy reappears at the same spot. The owner then takes health, armor and
    /// weapons from the spawner's parameters and rearms through the RPC wrappers, so the other
    /// copies get the same weapons.
    /// </summary>
    [PunRPC]
    public void ActivateTrue(Vector3 _pos)
    {
        death = false;
        transform.position = _pos;
        gameObject.SetActive(true);

        if (GetComponent<mp_person_network>())
        {
            GetComponent<mp_person_network>().SetPosition();
        }
        if (GetComponent<sc_bot>())
        {
            GetComponent<sc_bot>().FindNearPoint();
        }

        // only the owner has the spawner; his RPCs arm every copy
        if (view.isMine || !script_mp_game.net)
        {
            health_max = script_spawn.player_param.health;
            armor_max = script_spawn.player_param.armor;
            health = health_max;
            armor = armor_max;
            weapon_0 = script_spawn.player_param.weapon_0;
            weapon_1 = script_spawn.player_param.weapon_1;

            if (weapon_0 != 0)
            {
                AddWeapon(weapon_0);
            }
            if (weapon_1 != 0)
            {
                AddWeapon(weapon_1);
            }
            SelectWeapon(0);
        }
    }

    /// <summary>
    /// Reschedules itself every 5 s, having started 1 s after Start. It takes the first base in
    /// range that can be attacked and is of another team, not in use, or has attack_index other
    /// than 100. When none qualifies, or the character is inactive or dead, near_base is cleared,
    /// which stops the NearBase chain.
    /// </summary>
    void FindBases()
    {
        Invoke("FindBases", 5.0f);

        if (!gameObject.active || death)
        {
            near_base = null;
            return;
        }
        float distance;
        mp_base temp;
        for (int i = 0; i < script_mp_game.bases.Length; i++)
        {
            temp = script_mp_game.bases[i];
            distance = Vector3.Distance(transform.position, temp.flag.position);
            if (distance < temp.attack_distance && temp.can_attack)
            {
                if (team != temp.team || !temp.use || temp.attack_index != 100)
                {
                    if (temp == near_base)
                        return;

                    // Only starts NearBase when no base was set before, so there is never more
                    // than one 0.5 s chain at a time.
                    bool attacking = near_base;
                    near_base = temp;
                    // a running NearBase chain goes on with the new base
                    if (!attacking)
                        NearBase();
                    return;
                }
            }
        }
        near_base = null;
    }

    /// <summary>
    /// Calls AttackBase on the chosen base every 0.5 s for as long as near_base stays set.
    /// </summary>
    void NearBase()
    {
        if (!gameObject.active)
        {
            near_base = null;
            return;
        }
        // атакуем ближайший флаг
        if (near_base)
        {
            near_base.AttackBase(team);

            // проверяем расстояние до флага через 0.5 сек
            Invoke("NearBase", 0.5f);
        }
    }

    /// <summary>
    /// The action states Update switches on. The "doing" animator integer uses 0 for idle and
    /// movement, 2 for jump, 3 for fall, 4 for seated and 5 for stand up.
    /// </summary>
    public enum EnumDoing
    {
        idle,
        jump,
        fall,
        go_to_vehicle,
        sit_vehicle,
        stand_up
    };
}
