/*
 * Stand-in for the native broker library C2Order.dll, built as libC2Order.so for Mono.
 * It is not a broker connection: it plays a small simulated broker for the client's ICtp binding.
 * It reads instruments.csv, accounts.csv and feed.csv from the folder it is loaded from, replays
 * the feed as quotes stamped with the local time they are sent at, and fills, cancels and books
 * orders, positions and funds against it.
 * The structs mirror Ctp/src/structs.cs field for field.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef struct {
    char InstrumentID[31];
    char UpdateTime[9];
    double LastPrice, PreSettlementPrice, PreClosePrice, OpenPrice, HighestPrice, LowestPrice,
        AveragePrice, BidPrice1, AskPrice1;
    int BidVolume1, AskVolume1;
} MdField;

typedef struct {
    char InstId[31];
    char ExchangeID[9];
    char OrderRef[13];
    int BrokerOrderSeq;
    char RefId[21];
    char OrderSysId[21];
    char DC, KP;
    int TotalVolume, LossVolume, ClosedVolume, MaxProfit, MaxLoss;
    double LimitPrice, TradedPrice;
    char Status;
    int InsertTick, UpdateTick, OrderType, RspType;
} OrderInfo;

typedef struct {
    char InstId[31];
    char OrderSysId[21];
    char TradeID[21];
    char DC, KP;
    int Vol;
    double Price;
    int Day, UpdateTick, Closed, RspType;
} TradedInfo;

typedef struct {
    char InstId[31];
    char DC;
    int volumeYd, volumeTd, volumeOpening, volumeClosing;
    double avgPrice, profitClosed, profitPosition, fee;
} DCTradingInfo;

typedef struct {
    double FrozenMargin, CurrMargin, Available, CloseProfit, PositionProfit, Commission, PreAmount, Amount;
} AmountInfo;

typedef void (*PriceCallback)(MdField *);
typedef void (*OrderCallback)(char *, OrderInfo *);
typedef void (*TradedCallback)(char *, TradedInfo *);
typedef void (*PositionCallback)(char *, DCTradingInfo *);
typedef void (*AmountCallback)(char *, AmountInfo *);

#define MAX_INST 64
#define MAX_ACCOUNT 64
#define MAX_TICK 4096
#define MAX_ORDER 4096
#define MAX_POSITION 512

typedef struct {
    char id[31], name[64], exchange[9];
    int multi;
    double tick, margin;
    int subscribed, has_md;
    MdField md;
} Inst;

typedef struct {
    char broker[32], user[32], pw[32];
    double funds, close_profit;
    int logged_in;
    OrderCallback on_order;
    TradedCallback on_traded;
    PositionCallback on_position;
    AmountCallback on_amount;
} Account;

typedef struct { Account *acc; Inst *inst; OrderInfo info; } Order;
typedef struct { Account *acc; Inst *inst; DCTradingInfo info; } Position;
typedef struct { Inst *inst; MdField md; } Tick;

static Inst insts[MAX_INST];
static Account accounts[MAX_ACCOUNT];
static Tick ticks[MAX_TICK];
static Order orders[MAX_ORDER];
static Position positions[MAX_POSITION];
static int ninst, naccount, ntick, norder, nposition, trade_seq;
static PriceCallback price_cb;
static pthread_mutex_t lock;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static pthread_t thread;
static volatile int running;
static FILE *logfile;

static void copy(char *dst, size_t size, const char *src) { snprintf(dst, size, "%s", src ? src : ""); }

static int now_hms(void)
{
    time_t t = time(NULL);
    struct tm tm;
    localtime_r(&t, &tm);
    return tm.tm_hour * 10000 + tm.tm_min * 100 + tm.tm_sec;
}

static int today(void)
{
    time_t t = time(NULL);
    struct tm tm;
    localtime_r(&t, &tm);
    return (tm.tm_year + 1900) * 10000 + (tm.tm_mon + 1) * 100 + tm.tm_mday;
}

static void log_line(const char *fmt, ...)
{
    va_list args;
    if (!logfile) return;
    fprintf(logfile, "%06d ", now_hms());
    va_start(args, fmt);
    vfprintf(logfile, fmt, args);
    va_end(args);
    fputc('\n', logfile);
    fflush(logfile);
}

static Inst *find_inst(const char *id)
{
    for (int i = 0; i < ninst; i++)
        if (id && strcmp(insts[i].id, id) == 0) return &insts[i];
    return NULL;
}

/* Opens a data file that lies beside this library; reads its lines, skipping blanks and '#'. */
static FILE *open_data(const char *name)
{
    Dl_info info;
    char path[4096], dir[4096];
    dladdr((void *)open_data, &info);
    copy(dir, sizeof dir, info.dli_fname);
    snprintf(path, sizeof path, "%s/%s", dirname(dir), name);
    return fopen(path, "r");
}

static int next_fields(FILE *f, char **fields, int max, char *line, size_t size)
{
    while (fgets(line, (int)size, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (!line[0] || line[0] == '#') continue;
        int n = 0;
        for (char *save, *tok = strtok_r(line, ",", &save); tok && n < max; tok = strtok_r(NULL, ",", &save))
            fields[n++] = tok;
        return n;
    }
    return -1;
}

static void load(void)
{
    pthread_mutexattr_t attr;
    pthread_mutexattr_init(&attr);
    pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&lock, &attr);

    char line[1024], *f[16];
    int n;
    FILE *fp = open_data("instruments.csv");
    while (fp && (n = next_fields(fp, f, 16, line, sizeof line)) >= 0)
        if (n >= 6 && ninst < MAX_INST) {
            Inst *in = &insts[ninst++];
            copy(in->id, sizeof in->id, f[0]);
            copy(in->name, sizeof in->name, f[1]);
            copy(in->exchange, sizeof in->exchange, f[2]);
            in->multi = atoi(f[3]);
            in->tick = atof(f[4]);
            in->margin = atof(f[5]);
        }
    if (fp) fclose(fp);

    fp = open_data("accounts.csv");
    while (fp && (n = next_fields(fp, f, 16, line, sizeof line)) >= 0)
        if (n >= 4 && naccount < MAX_ACCOUNT) {
            Account *a = &accounts[naccount++];
            copy(a->broker, sizeof a->broker, f[0]);
            copy(a->user, sizeof a->user, f[1]);
            copy(a->pw, sizeof a->pw, f[2]);
            a->funds = atof(f[3]);
        }
    if (fp) fclose(fp);

    fp = open_data("feed.csv");
    while (fp && (n = next_fields(fp, f, 16, line, sizeof line)) >= 0) {
        Inst *in = n >= 12 ? find_inst(f[0]) : NULL;
        if (!in || ntick >= MAX_TICK) continue;
        Tick *t = &ticks[ntick++];
        t->inst = in;
        copy(t->md.InstrumentID, sizeof t->md.InstrumentID, f[0]);
        t->md.LastPrice = atof(f[1]);
        t->md.BidPrice1 = atof(f[2]);
        t->md.AskPrice1 = atof(f[3]);
        t->md.BidVolume1 = atoi(f[4]);
        t->md.AskVolume1 = atoi(f[5]);
        t->md.HighestPrice = atof(f[6]);
        t->md.LowestPrice = atof(f[7]);
        t->md.OpenPrice = atof(f[8]);
        t->md.PreClosePrice = atof(f[9]);
        t->md.PreSettlementPrice = atof(f[10]);
        t->md.AveragePrice = atof(f[11]);
    }
    if (fp) fclose(fp);
}

static void enter(void)
{
    pthread_once(&once, load);
    pthread_mutex_lock(&lock);
}

static int leave(int ret)
{
    pthread_mutex_unlock(&lock);
    return ret;
}

static Account *find_account(const char *user, const char *broker)
{
    for (int i = 0; i < naccount; i++)
        if (user && broker && strcmp(accounts[i].user, user) == 0 && strcmp(accounts[i].broker, broker) == 0)
            return &accounts[i];
    return NULL;
}

static Account *logged_in(const char *user, const char *broker)
{
    Account *a = find_account(user, broker);
    return a && a->logged_in ? a : NULL;
}

static Position *position(Account *a, Inst *in, char dc)
{
    for (int i = 0; i < nposition; i++)
        if (positions[i].acc == a && positions[i].inst == in && positions[i].info.DC == dc) return &positions[i];
    if (nposition >= MAX_POSITION) return NULL;
    Position *p = &positions[nposition++];
    memset(p, 0, sizeof *p);
    p->acc = a;
    p->inst = in;
    copy(p->info.InstId, sizeof p->info.InstId, in->id);
    p->info.DC = dc;
    return p;
}

static double floating(Position *p)
{
    if (!p->inst->has_md) return 0;
    double sign = p->info.DC == '0' ? 1 : -1;
    return (p->inst->md.LastPrice - p->info.avgPrice) * p->inst->multi * (p->info.volumeTd + p->info.volumeYd) * sign;
}

static void notify_position(Position *p)
{
    char user[32];
    p->info.profitPosition = floating(p);
    copy(user, sizeof user, p->acc->user);
    if (p->acc->on_position) p->acc->on_position(user, &p->info);
}

static void notify_order(Order *o)
{
    char user[32];
    copy(user, sizeof user, o->acc->user);
    if (o->acc->on_order) o->acc->on_order(user, &o->info);
}

/* The position an order works on: its own direction when opening, the opposite one when closing. */
static Position *order_position(Order *o)
{
    char dc = o->info.KP == '0' ? o->info.DC : (o->info.DC == '0' ? '1' : '0');
    return position(o->acc, o->inst, dc);
}

static void fill(Order *o)
{
    double price = o->inst->md.LastPrice;
    int vol = o->info.LossVolume;
    Position *p = order_position(o);
    OrderInfo *oi = &o->info;

    oi->Status = '0';
    oi->LossVolume = 0;
    oi->ClosedVolume = oi->TotalVolume;
    oi->TradedPrice = price;
    oi->UpdateTick = now_hms();
    notify_order(o);

    TradedInfo t;
    char user[32];
    memset(&t, 0, sizeof t);
    copy(t.InstId, sizeof t.InstId, oi->InstId);
    copy(t.OrderSysId, sizeof t.OrderSysId, oi->OrderSysId);
    snprintf(t.TradeID, sizeof t.TradeID, "%d", ++trade_seq);
    t.DC = oi->DC;
    t.KP = oi->KP;
    t.Vol = vol;
    t.Price = price;
    t.Day = today();
    t.UpdateTick = oi->UpdateTick;
    t.Closed = oi->KP != '0';
    copy(user, sizeof user, o->acc->user);
    if (o->acc->on_traded) o->acc->on_traded(user, &t);
    log_line("fill %s %s %g", oi->OrderSysId, oi->InstId, price);

    if (!p) return;
    DCTradingInfo *pi = &p->info;
    if (oi->KP == '0') {
        int held = pi->volumeTd + pi->volumeYd;
        pi->avgPrice = (pi->avgPrice * held + price * vol) / (held + vol);
        pi->volumeTd += vol;
        pi->volumeOpening -= vol;
    } else {
        double profit = (price - pi->avgPrice) * o->inst->multi * vol * (pi->DC == '0' ? 1 : -1);
        int fromYd = oi->KP == '3' ? 0 : (oi->KP == '4' || vol < pi->volumeYd ? vol : pi->volumeYd);
        pi->volumeYd -= fromYd;
        pi->volumeTd -= vol - fromYd;
        pi->volumeClosing -= vol;
        pi->profitClosed += profit;
        o->acc->close_profit += profit;
    }
    notify_position(p);
}

/* A buy fills at or above the last price, a sell at or below it. */
static void try_fill(Order *o)
{
    if (o->info.Status != 's' || !o->inst->has_md) return;
    double last = o->inst->md.LastPrice;
    if ((o->info.DC == '0' && o->info.LimitPrice >= last) || (o->info.DC == '1' && o->info.LimitPrice <= last))
        fill(o);
}

static void cancel(Order *o)
{
    Position *p = order_position(o);
    o->info.Status = '5';
    o->info.UpdateTick = now_hms();
    if (p && o->info.KP == '0') p->info.volumeOpening -= o->info.LossVolume;
    if (p && o->info.KP != '0') p->info.volumeClosing -= o->info.LossVolume;
    notify_order(o);
    if (p && o->info.KP != '0') notify_position(p);
    log_line("cancel %s %s", o->info.OrderSysId, o->info.InstId);
}

static void *main_loop(void *arg)
{
    (void)arg;
    for (int i = 0; running; i++) {
        usleep(100 * 1000);
        pthread_mutex_lock(&lock);
        if (ntick > 0) {
            Tick *t = &ticks[i % ntick];
            MdField md = t->md;
            time_t now = time(NULL);
            strftime(md.UpdateTime, sizeof md.UpdateTime, "%H:%M:%S", localtime(&now));
            t->inst->md = md;
            t->inst->has_md = 1;
            if (t->inst->subscribed && price_cb) price_cb(&md);
            for (int k = 0; k < norder; k++)
                if (orders[k].inst == t->inst) try_fill(&orders[k]);
        }
        pthread_mutex_unlock(&lock);
    }
    return NULL;
}

int LoginMd(const char *brokerid, const char *addr)
{
    enter();
    for (int i = 0; addr && *addr && i < naccount; i++)
        if (brokerid && strcmp(accounts[i].broker, brokerid) == 0) return leave(0);
    return leave(-1);
}

int SubscribeMd(const char *inst, int unsub)
{
    char list[4096];
    int count = 0;
    enter();
    copy(list, sizeof list, inst);
    for (char *save, *tok = strtok_r(list, ", ", &save); tok; tok = strtok_r(NULL, ", ", &save)) {
        Inst *in = find_inst(tok);
        if (in) {
            in->subscribed = !unsub;
            count++;
        }
    }
    return leave(count);
}

/* Splits "SR405" into "SR" and "405"; returns the digits, or NULL when the id is not letters then digits. */
static const char *split_id(const char *id, char *letters, size_t size)
{
    size_t n = strspn(id ? id : "", "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz");
    const char *digits = id ? id + n : NULL;
    if (!n || n >= size || !*digits || strspn(digits, "0123456789") != strlen(digits)) return NULL;
    memcpy(letters, id, n);
    letters[n] = 0;
    return digits;
}

int IsZZInstId(const char *inst, const char *inst2)
{
    char p1[32], p2[32], letters[32];
    const char *d1 = split_id(inst, p1, sizeof p1), *d2 = split_id(inst2, p2, sizeof p2);
    int czce = 0;
    enter();
    for (int i = 0; d1 && i < ninst; i++)
        czce |= strcmp(insts[i].exchange, "CZCE") == 0 && split_id(insts[i].id, letters, sizeof letters) && strcmp(letters, p1) == 0;
    leave(0);
    if (!d1 || !d2 || !czce || strcmp(p1, p2) != 0) return 0;
    if (strlen(d1) == 3 && strlen(d2) == 4) return strcmp(d2 + 1, d1) == 0;
    if (strlen(d1) == 4 && strlen(d2) == 3) return strcmp(d1 + 1, d2) == 0;
    return 0;
}

double GetPriceTick(const char *inst)
{
    enter();
    Inst *in = find_inst(inst);
    double tick = in ? in->tick : 0;
    leave(0);
    return tick;
}

int WriteInstFile(const char *path)
{
    enter();
    FILE *fp = fopen(path, "w");
    if (!fp) return leave(-1);
    for (int i = 0; i < ninst; i++)
        fprintf(fp, "%s,%s,%s,%g,%d,%g\n", insts[i].id, insts[i].name, insts[i].exchange, insts[i].margin,
                insts[i].multi, insts[i].tick);
    fclose(fp);
    return leave(ninst);
}

int LoginTd(const char *userid, const char *pw, const char *brokerid, const char *addr, int ctp_type)
{
    (void)ctp_type;
    enter();
    Account *a = find_account(userid, brokerid);
    if (!a || !pw || strcmp(a->pw, pw) != 0 || !addr || !*addr) return leave(-1);
    a->logged_in = 1;
    log_line("login %s %s", userid, brokerid);
    return leave(1);
}

int StopTd(const char *userid, const char *brokerid)
{
    enter();
    Account *a = find_account(userid, brokerid);
    if (!a) return leave(-1);
    a->logged_in = 0;
    return leave(0);
}

int CheckTdLogin(const char *userid, const char *brokerid)
{
    enter();
    return leave(logged_in(userid, brokerid) ? 0 : -1);
}

int ReqAmount(const char *userid, const char *brokerid)
{
    enter();
    Account *a = logged_in(userid, brokerid);
    if (!a) return leave(-1);
    AmountInfo m;
    memset(&m, 0, sizeof m);
    for (int i = 0; i < nposition; i++) {
        Position *p = &positions[i];
        if (p->acc != a) continue;
        m.PositionProfit += floating(p);
        m.CurrMargin += p->info.avgPrice * p->inst->multi * (p->info.volumeTd + p->info.volumeYd) * p->inst->margin;
    }
    for (int i = 0; i < norder; i++) {
        Order *o = &orders[i];
        if (o->acc == a && o->info.Status == 's' && o->info.KP == '0')
            m.FrozenMargin += o->info.LimitPrice * o->inst->multi * o->info.LossVolume * o->inst->margin;
    }
    m.PreAmount = a->funds;
    m.CloseProfit = a->close_profit;
    m.Amount = m.PreAmount + m.CloseProfit + m.PositionProfit;
    m.Available = m.Amount - m.CurrMargin - m.FrozenMargin;
    char user[32];
    copy(user, sizeof user, a->user);
    if (a->on_amount) a->on_amount(user, &m);
    return leave(0);
}

int DoOrder(const char *userid, const char *brokerid, const char *instrument, char dc, char offset, double price,
            int volume, char flag, const char *refid)
{
    (void)flag;
    enter();
    Account *a = logged_in(userid, brokerid);
    Inst *in = find_inst(instrument);
    if (!a || !in || volume <= 0 || norder >= MAX_ORDER) return leave(-1);

    Order *o = &orders[norder];
    memset(o, 0, sizeof *o);
    o->acc = a;
    o->inst = in;
    OrderInfo *oi = &o->info;
    oi->DC = dc;
    oi->KP = offset;
    Position *p = order_position(o);
    if (!p) return leave(-1);
    if (offset != '0') {
        int held = offset == '3' ? p->info.volumeTd : offset == '4' ? p->info.volumeYd : p->info.volumeTd + p->info.volumeYd;
        if (volume > held - p->info.volumeClosing) return leave(-1);
        p->info.volumeClosing += volume;
    } else {
        p->info.volumeOpening += volume;
    }

    norder++;
    copy(oi->InstId, sizeof oi->InstId, in->id);
    copy(oi->ExchangeID, sizeof oi->ExchangeID, in->exchange);
    snprintf(oi->OrderRef, sizeof oi->OrderRef, "%d", norder);
    copy(oi->RefId, sizeof oi->RefId, refid);
    snprintf(oi->OrderSysId, sizeof oi->OrderSysId, "%08d", 100000 + norder);
    oi->TotalVolume = oi->LossVolume = volume;
    oi->LimitPrice = price;
    oi->Status = 's';
    oi->InsertTick = oi->UpdateTick = now_hms();
    log_line("order %s %s %g", oi->OrderSysId, oi->InstId, price);
    notify_order(o);
    if (offset != '0') notify_position(p);
    try_fill(o);
    return leave(norder);
}

int DoCancel(const char *userid, const char *brokerid, const char *instrument, char dc, char offset)
{
    int count = 0;
    enter();
    Account *a = logged_in(userid, brokerid);
    for (int i = 0; a && i < norder; i++) {
        OrderInfo *oi = &orders[i].info;
        if (orders[i].acc == a && oi->Status == 's' && instrument && strcmp(oi->InstId, instrument) == 0 &&
            oi->DC == dc && oi->KP == offset) {
            cancel(&orders[i]);
            count++;
        }
    }
    return leave(a ? count : -1);
}

int CancelOrder(const char *userid, const char *brokerid, const char *orderRef, const char *sysRef)
{
    int count = 0;
    enter();
    Account *a = logged_in(userid, brokerid);
    for (int i = 0; a && i < norder; i++) {
        OrderInfo *oi = &orders[i].info;
        int byRef = orderRef && *orderRef && strcmp(oi->OrderRef, orderRef) == 0;
        int bySys = sysRef && *sysRef && strcmp(oi->OrderSysId, sysRef) == 0;
        if (orders[i].acc == a && oi->Status == 's' && (byRef || bySys)) {
            cancel(&orders[i]);
            count++;
        }
    }
    return leave(a ? count : -1);
}

void StartMainThread(const char *dir)
{
    char path[4096];
    enter();
    if (!running) {
        mkdir(dir, 0755);
        snprintf(path, sizeof path, "%s/C2Order.log", dir);
        logfile = fopen(path, "a");
        log_line("start %s", dir);
        running = 1;
        pthread_create(&thread, NULL, main_loop, NULL);
    }
    leave(0);
}

void StopMainThread(void)
{
    enter();
    int was = running;
    running = 0;
    leave(0);
    if (!was) return;
    pthread_join(thread, NULL);
    enter();
    log_line("stop");
    if (logfile) fclose(logfile);
    logfile = NULL;
    leave(0);
}

void SetPriceCallback(PriceCallback callback)
{
    enter();
    price_cb = callback;
    leave(0);
}

void SetTdCallBack(const char *userid, OrderCallback callback, TradedCallback callback2, PositionCallback callback3,
                   AmountCallback callback4)
{
    enter();
    for (int i = 0; i < naccount; i++)
        if (userid && strcmp(accounts[i].user, userid) == 0) {
            accounts[i].on_order = callback;
            accounts[i].on_traded = callback2;
            accounts[i].on_position = callback3;
            accounts[i].on_amount = callback4;
        }
    leave(0);
}
