// Stand-in SMTP peer for the tests (not part of the program): an smtp-server on 127.0.0.1
// with a self-signed certificate for "localhost". Each message it accepts is written to
// OUT_DIR as <n>.json: { from, to, user, data }.
// usage: node server.js PORT OUT_DIR [--secure] [--starttls] [--auth PLAIN,LOGIN,CRAM-MD5]
//        [--user NAME --pass PASSWORD] [--split]
// --split: each line of a reply of several lines (EHLO's) goes out in a write of its own, 20 ms
// apart, so that over TLS the reply arrives in several records.
const fs = require('fs');
const path = require('path');
const { SMTPServer } = require('smtp-server');

const args = process.argv.slice(2);
const port = Number(args[0]);
const outDir = args[1];
const opt = (name) => { const i = args.indexOf(name); return i < 0 ? null : (args[i + 1] || ''); };
const has = (name) => args.includes(name);
const methods = opt('--auth') ? opt('--auth').split(',') : [];
const user = opt('--user') || 'user';
const pass = opt('--pass') || 'pass';
let count = 0;

if (has('--split')) {
  const { SMTPConnection } = require('smtp-server/lib/smtp-connection');
  const send = SMTPConnection.prototype.send;
  SMTPConnection.prototype.send = function (code, data, context) {
    const socket = this._socket;
    if (!Array.isArray(data) || !socket) return send.call(this, code, data, context);
    const write = socket.write;
    socket.write = (payload) => payload.split(/(?<=\r\n)/).forEach((line, i) => setTimeout(() => write.call(socket, line), 20 * i));
    try { return send.call(this, code, data, context); } finally { socket.write = write; }
  };
}

fs.mkdirSync(outDir, { recursive: true });
const server = new SMTPServer({
  secure: has('--secure'),
  hideSTARTTLS: !has('--starttls'),
  key: fs.readFileSync(path.join(__dirname, 'localhost.key')),
  cert: fs.readFileSync(path.join(__dirname, 'localhost.crt')),
  minVersion: 'TLSv1',
  ciphers: 'DEFAULT@SECLEVEL=0',
  authMethods: methods,
  authOptional: methods.length === 0,
  disabledCommands: methods.length === 0 ? ['AUTH'] : [],
  allowInsecureAuth: true,
  logger: !!process.env.SMTP_STUB_LOG,
  onAuth(auth, session, callback) {
    const ok = auth.username === user &&
      (auth.method === 'CRAM-MD5' ? auth.validatePassword(pass) : auth.password === pass);
    if (!ok) return callback(new Error('Invalid username or password'));
    callback(null, { user: auth.username });
  },
  onData(stream, session, callback) {
    const chunks = [];
    stream.on('data', (c) => chunks.push(c));
    stream.on('end', () => {
      const mail = {
        from: session.envelope.mailFrom.address,
        to: session.envelope.rcptTo.map((r) => r.address),
        user: session.user || null,
        data: Buffer.concat(chunks).toString('latin1'),
      };
      fs.writeFileSync(path.join(outDir, `${++count}.json`), JSON.stringify(mail));
      callback();
    });
  },
});
server.on('error', (err) => console.error('smtp stub:', err.message));
server.listen(port, '127.0.0.1', () => console.log(`smtp stub listening on ${port}`));
