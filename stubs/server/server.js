// Stand-in for the game server (not the real one): the form posts and socket.io events the game's
// scripts use, computed from what the clients send, with users and countries kept in memory.
// Listens on 127.0.0.1:PORT (5000 when unset).
const http = require('http');
const { Server } = require('socket.io');

const COUNTRY_FIELDS = ['B_classification', 'CountryNameK', 'CountryNameE', 'CountryFlag', 'TUCount', 'Tendency',
  'PolicePower', 'PrisonerPower', 'TPCount', 'TNCount', 'TTCount', 'PolicianPow', 'antiCount', 'PWage', 'AnitiWage',
  'TWage', 'AntiUCount', 'AntiPow', 'AntiCoins', 'UCount', 'Pow', 'Coins', 'TTCoins', 'CountryTCoins'];
const USER_FIELDS = ['my_country', 'ut_contribution', 'uc_gv_coins', 'uc_gg_coins', 'u_Tendency', 'u_TPCount',
  'u_TNCount', 'u_antiCount', 'u_AnitiWage', 'u_PWage', 'u_coins', 'mc_country'];
const START_COINS = 10000;
const MATCH_EVERY = 60;

function country(classification, nameK, nameE, flag, tendency) {
  const c = { B_classification: classification, CountryNameK: nameK, CountryNameE: nameE, CountryFlag: flag, Tendency: tendency };
  for (const f of COUNTRY_FIELDS) if (!(f in c)) c[f] = 0;
  Object.assign(c, { TPCount: 3, TNCount: 2, PWage: 300, AnitiWage: 200 });
  c.TWage = c.PWage + c.AnitiWage;
  return c;
}

const countries = new Map([
  ['13', country('Asia', '대한민국', 'Korea', '13', 'P')],
  ['7', country('America', '브라질', 'Brazil', '7', 'T')],
  ['21', country('Europe', '프랑스', 'France', '21', 'P')],
]);
const users = new Map();
const matchingQueue = new Map();
const startedAt = Date.now();

const io = new Server({ cors: { origin: '*' } });
function chat(msg) { io.emit('chat', { msg }); }

const asStrings = (o, fields) => Object.fromEntries(fields.map(f => [f, String(o[f])]));
const countryJson = c => asStrings(c, COUNTRY_FIELDS);
function userJson(device, u) {
  const wage = u.u_Tendency === 'T' ? u.u_AnitiWage : u.u_PWage;
  return { deviceInfo: device, ...asStrings(u, USER_FIELDS), additionalCoins: String(wage) };
}

function countdown() {
  const left = MATCH_EVERY - (Math.floor((Date.now() - startedAt) / 1000) % MATCH_EVERY);
  return String(Math.floor(left / 60)).padStart(2, '0') + ':' + String(left % 60).padStart(2, '0');
}

const int = v => parseInt(v, 10) || 0;

const routes = {
  '/Init'(f) {
    if (!f.DeviceInfo || !f.my_country || !f.u_Tendency) return 'Missing fields';
    const c = countries.get(f.my_country);
    if (!c) return 'Unknown country';
    if (users.has(f.DeviceInfo)) return 'Welcome Back';
    users.set(f.DeviceInfo, {
      my_country: f.my_country, ut_contribution: 0, uc_gv_coins: 0, uc_gg_coins: 0, u_Tendency: f.u_Tendency,
      u_TPCount: 0, u_TNCount: 0, u_antiCount: 0, u_AnitiWage: c.AnitiWage, u_PWage: c.PWage, u_coins: START_COINS,
      mc_country: f.my_country,
    });
    c.TUCount++;
    c.TTCount++;
    if (f.u_Tendency === 'T') c.AntiUCount++; else c.UCount++;
    chat('A new ' + (f.u_Tendency === 'T' ? 'thief' : 'police') + ' joined ' + c.CountryNameE);
    return 'Succ';
  },
  '/AppGame/policeAndThieves/CountryInfo/SelectCountryInfo.php'(f) {
    if (f.Master) {
      return [...countries.values()].map(c =>
        [c.B_classification, c.CountryNameK, c.CountryNameE, c.CountryFlag, c.TTCount, c.Tendency, c.CountryTCoins].join('$')).join('$');
    }
    const c = countries.get(f.CountryFlag);
    return c ? COUNTRY_FIELDS.map(k => c[k]).join('$') : '';
  },
  '/AppGame/policeAndThieves/UesrInfo/SelectUInfo.php'(f) {
    const u = users.get(f.DeviceInfo);
    return u ? USER_FIELDS.map(k => u[k]).join('$') : '';
  },
  '/gainGold'(f) {
    const u = users.get(f.DeviceInfo);
    const gold = int(f.gainGold);
    if (!u || gold < 0) return 'Fail';
    u.u_coins += gold;
    u.uc_gg_coins += gold;
    if (gold > 0) chat('Someone of ' + u.my_country + ' gained ' + gold + ' gold');
    return 'Success';
  },
  '/UpdateByUsers'(f) {
    const u = users.get(f.DeviceInfo);
    const c = countries.get(f.u_flag);
    const gold = int(f.givingGold), power = int(f.userPower), tp = int(f.TPCount), tn = int(f.TNCount);
    if (!u || !c || gold <= 0 || gold > u.u_coins || !['sc', 'tp', 'tn'].includes(f.updatePath)) return 'Fail';
    u.u_coins -= gold;
    u.uc_gv_coins += gold;
    u.ut_contribution += power;
    c.CountryTCoins += gold;
    c.TTCoins += gold;
    if (u.u_Tendency === 'T') { c.AntiCoins += gold; c.AntiPow += power; } else { c.Coins += gold; c.Pow += power; }
    if (f.updatePath !== 'sc') {
      c.TPCount += tp;
      c.TNCount += tn;
      u.u_TPCount += Math.max(tp, 0);
      u.u_TNCount += Math.max(tn, 0);
    }
    chat(c.CountryNameE + ' got ' + gold + ' coins of support');
    return 'Succ';
  },
  '/matching'(f) {
    if (!f.u_deviceInfo) return 'Fail';
    matchingQueue.set(f.u_deviceInfo, { tendency: f.u_Tendency, coins: int(f.u_coins) });
    return 'Matching';
  },
};

const server = http.createServer((req, res) => {
  let data = '';
  req.on('data', chunk => { data += chunk; });
  req.on('end', () => {
    const url = new URL(req.url, 'http://localhost');
    const route = routes[url.pathname];
    if (!route) { res.writeHead(404); res.end('Not Found'); return; }
    const form = Object.fromEntries(new URLSearchParams(data));
    res.writeHead(200, { 'Content-Type': 'text/plain; charset=utf-8' });
    res.end(route(form));
  });
});

io.attach(server);
io.on('connection', socket => {
  socket.on('transInfo', device => {
    socket.data.device = device;
    const u = users.get(device);
    if (u) socket.emit('transInfo', userJson(device, u));
  });
  socket.on('countrydata', () => socket.emit('countrydata', [...countries.values()].map(countryJson)));
  socket.on('Connectors', () => socket.emit('Connectors', { msg: String(io.engine.clientsCount) }));
  socket.on('matchingCount', isMatching => {
    const device = socket.data.device;
    if (isMatching !== 'True') matchingQueue.delete(device);
    socket.emit('matchingCount', isMatching === 'True' && matchingQueue.has(device) ? countdown() : '0');
  });
});

const port = parseInt(process.env.PORT || '5000', 10);
server.listen(port, '127.0.0.1', () => console.log('game server stand-in on http://127.0.0.1:' + port));
