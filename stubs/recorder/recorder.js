// Stand-in for a call recorder (a device that is not here), for CTcpConn to poll.
// usage: node recorder.js PORT [--host 127.0.0.1] [--product "VR-464    "] [--alarm CMD,MODE,SUBCODE,LEVEL[,MESSAGE]]...
//        node recorder.js PORT --server [--dbhost 127.0.0.1]   (monitoring server mode)
// Each connection: the certify request (6200) is answered with result, sender DVR0001, the
// product header and (VR-7/8/9, MP1, FTF headers) the DB sequence, then every active alarm is sent
// as a 6201 / 6202 / 6203 frame (24-byte header, little-endian body), as a full snapshot.
// Lines on standard input change the state:
//   add CMD MODE SUBCODE LEVEL [MESSAGE]   an active alarm (e.g. add 6201 1234 0x01234500 2 fan)
//   remove MODE SUBCODE                    the alarm is no longer sent
//   log {"Code":..., "Type":..., ...}      (--server) writes one row into "VR-700-Log"."t_EventLog"
//                                          of the local PostgreSQL and raises the DB sequence
const net = require('net');
const readline = require('readline');

const args = process.argv.slice(2);
const port = Number(args[0]);
const server = args.includes('--server');
const opt = (name, def) => { const i = args.indexOf(name); return i < 0 ? def : args[i + 1]; };
const product = (opt('--product', server ? 'VR-900CES' : 'VR-464') + ' '.repeat(10)).slice(0, 10);
const alarms = [];
let dbSequence = 1;
let lastTime = 0;

// each alarm's time is later than the one added before it, by a millisecond at least
function addAlarm(cmd, mode, subcode, level, message) {
  lastTime = Math.max(Date.now(), lastTime + 1);
  alarms.push({ cmd: String(cmd), mode: Number(mode), subcode: Number(subcode), level: Number(level),
    message: message || '', time: new Date(lastTime) });
}
for (let i = 0; i < args.length; i++) {
  if (args[i] === '--alarm') { const a = args[++i].split(','); addAlarm(a[0], a[1], a[2], a[3], a.slice(4).join(',')); }
}

function frame(command, body) {
  const head = Buffer.from(String(24 + body.length).padStart(6, '0') + 'DAL9999' + 'DVR0001' + command, 'latin1');
  return Buffer.concat([head, body]);
}

function alarmBody(a) {
  const size = { 6201: 676, 6202: 292, 6203: 164 }[a.cmd];
  const b = Buffer.alloc(size);
  let o = 0;
  const i32 = (v) => { b.writeUInt32LE(v >>> 0, o); o += 4; };
  const i16 = (v) => { b.writeUInt16LE(v, o); o += 2; };
  i32(alarms.indexOf(a) + 1); i32(a.subcode); i32(0); i32(a.mode); i32(a.level);
  const t = a.time;
  [t.getFullYear(), t.getMonth() + 1, t.getDay(), t.getDate(), t.getHours(), t.getMinutes(), t.getSeconds(), t.getMilliseconds()].forEach(i16);
  if (a.cmd !== '6202') {            // channel info: 64 x (board status, channel)
    for (let ch = 0; ch < 64; ch++) { b[o++] = ch < 8 ? 1 : 0; b[o++] = ch < 8 ? 1 : 0; }
  }
  if (a.cmd !== '6203') { b.write(a.message, o, 255, 'utf8'); o += 256; }
  return b;
}

const socketServer = net.createServer((sock) => {
  sock.on('error', () => {});
  sock.once('data', (req) => {
    if (req.toString('latin1').slice(20, 24) !== '6200') { sock.destroy(); return; }
    // a VR-L1 unit answers 0000 with its alarms too
    const result = server ? '1000' : (alarms.length && !product.startsWith('VR-L1') ? '1000' : '0000');
    let body = result + 'DVR0001' + product;
    if (/^(VR-7|VR-8|VR-9|VR-MP1|VR-FTF)/.test(product)) body += String(dbSequence % 100).padStart(2, '0');
    const out = [frame('6200', Buffer.from(body, 'latin1'))];
    if (!server) alarms.forEach((a) => out.push(frame(a.cmd, alarmBody(a))));
    sock.write(Buffer.concat(out));
  });
});
const host = opt('--host', '127.0.0.1');
socketServer.listen(port, host, () => console.log(`recorder stub listening on ${host}:${port} (${product.trim()})`));

let pool = null;
if (server) {
  const { Pool } = require('pg');
  pool = new Pool({ host: opt('--dbhost', '127.0.0.1'), port: 5432, user: 'vr-dbadmin', password: '<password>', database: 'VR-700' });
}
const columns = ['LogDateTime', 'Source', 'HostName', 'UserName', 'Type', 'SubType', 'Show', 'Operation', 'Code',
  'SubCode', 'LogCode', 'Message', 'Notes', 'ID_Logger', 'ID_Group', 'LogRead'];

readline.createInterface({ input: process.stdin }).on('line', async (line) => {
  const [cmd, ...rest] = line.trim().split(' ');
  if (cmd === 'add') { addAlarm(rest[0], rest[1], rest[2], rest[3], rest.slice(4).join(' ')); }
  else if (cmd === 'remove') {
    const i = alarms.findIndex((a) => a.mode === Number(rest[0]) && a.subcode === Number(rest[1]));
    if (i >= 0) alarms.splice(i, 1);
  } else if (cmd === 'log' && pool) {
    const row = JSON.parse(rest.join(' '));
    const cols = columns.filter((c) => row[c] !== undefined);
    await pool.query(`INSERT INTO "VR-700-Log"."t_EventLog" (${cols.map((c) => `"${c}"`).join(', ')}) VALUES (${cols.map((c, i) => `$${i + 1}`).join(', ')})`,
      cols.map((c) => row[c]));
    dbSequence++;
  }
  console.log(`ok ${line.trim()}`);
});
